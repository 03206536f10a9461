// Stand-in for the Xbox 360 .NET Compact Framework's Thread.SetProcessorAffinity: desktop .NET schedules threads itself.
namespace System.Threading
{
    public static class ThreadExtensions
    {
        public static void SetProcessorAffinity(this Thread thread, params int[] hardwareThreads) { }
    }
}
