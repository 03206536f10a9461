// Replacement for the DRARAVAN engine's DRARAVAN.IO.Storage.SaveDevice: only what the game calls.
using System;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using Microsoft.Xna.Framework;

namespace DRARAVAN.IO.Storage
{
    // A folder on disk. Files: a compressed flag byte, an HMAC-MD5 of the data under the key, the data.
    // The folder is the storage device: once opened, it is disconnected when the folder is no longer there.
    public abstract class SaveDevice : GameComponent, System.IDisposable
    {
        internal string _folder;
        internal byte[] _key;
        SuccessCallback _prompt;
        bool _connected;

        protected SaveDevice() : base(DRARAVANGame.Instance) { }

        public bool PromptForReselect { get; set; }

        public event EventHandler<SaveDeviceEventArgs> DeviceDisconnected;

        // answered on the next Update, as the device selector would
        public void PromptForDevice(SuccessCallback callback)
        {
            _prompt = callback;
        }

        public override void Update(GameTime gameTime)
        {
            SuccessCallback prompt = _prompt;
            if (prompt != null)
            {
                _prompt = null;
                Directory.CreateDirectory(_folder);
                _connected = true;
                prompt(true);
            }
            else if (_connected && !Directory.Exists(_folder))
            {
                _connected = false;
                DeviceDisconnected?.Invoke(this, new SaveDeviceEventArgs());
            }
        }

        public void Load(string fileName, FileAction loadAction)
        {
            byte[] file = File.ReadAllBytes(Path.Combine(_folder, fileName));
            byte[] data = file[17..];
            if (!HMACMD5.HashData(_key, data).AsSpan().SequenceEqual(file.AsSpan(1, 16)))
                throw new InvalidDataException(fileName + " has been altered");
            Stream stream = new MemoryStream(data);
            if (file[0] != 0)
                stream = new DeflateStream(stream, CompressionMode.Decompress);
            using (stream)
                loadAction(stream);
        }

        // every file is tamper-proofed; tamperProof is always true at the call
        public void Save(string fileName, bool tamperProof, bool compressed, FileAction saveAction)
        {
            MemoryStream buffer = new MemoryStream();
            Stream stream = compressed ? new DeflateStream(buffer, CompressionLevel.Optimal, true) : buffer;
            saveAction(stream);
            stream.Dispose();
            byte[] data = buffer.ToArray();
            byte[] file = new byte[17 + data.Length];
            file[0] = (byte)(compressed ? 1 : 0);
            HMACMD5.HashData(_key, data).CopyTo(file, 1);
            data.CopyTo(file, 17);
            Directory.CreateDirectory(_folder);
            File.WriteAllBytes(Path.Combine(_folder, fileName), file);
        }

        // Save writes through
        public void Flush() { }
    }
}
