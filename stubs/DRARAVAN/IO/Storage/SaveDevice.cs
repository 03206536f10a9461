// Replacement for the DRARAVAN engine's DRARAVAN.IO.Storage.SaveDevice: only what the game calls.
using System;
using Microsoft.Xna.Framework;

namespace DRARAVAN.IO.Storage
{
    public abstract class SaveDevice : GameComponent, System.IDisposable
    {
        protected SaveDevice() : base(DRARAVANGame.Instance) { throw new NotImplementedException(); }
        public bool PromptForReselect { get; set; }
        public event EventHandler<SaveDeviceEventArgs> DeviceDisconnected;
        public void PromptForDevice(SuccessCallback callback) { throw new NotImplementedException(); }
        public void Load(string fileName, FileAction loadAction) { throw new NotImplementedException(); }
        public void Save(string fileName, bool tamperProof, bool compressed, FileAction saveAction) { throw new NotImplementedException(); }
        public void Flush() { throw new NotImplementedException(); }
    }
}
