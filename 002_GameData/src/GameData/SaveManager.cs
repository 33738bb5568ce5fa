/*
 * Stores persistent data as DES-encrypted JSON files, named through MakeSlotName, in the platform
 * save directory. Callers queue objects with Save(IPersistentData); LateUpdate writes the queue
 * once per frame, and an object queued twice in a frame is written once. Objects registered with
 * AddSlot are also written on application pause and quit. Load decrypts a file straight into an
 * object. ReloadSlotData re-reads every registered object for currentSlot, so changing slots means
 * setting currentSlot and then calling it.
 */
using LitJson;
using RalteNex;
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace GameData
{
    public class SaveManager : GlobalSingletonBehaviour<SaveManager>
    {
        private const string SaveFileExtension = ".dat";

        /// <summary>
        /// Created in DoAwake, and both Save and Load use it, so the singleton must have awoken
        /// before any file access.
        /// </summary>
        private DES _des;
        /// <summary>
        /// A list with a Contains check keeps insertion order and holds each object only once.
        /// </summary>
        private List<IPersistentData> _pendingSave = new List<IPersistentData>(2);
        private HashSet<IPersistentData> _loadedSlots = new HashSet<IPersistentData>();

        public int currentSlot
        {
            get;
            set;
        }

        /// <summary>
        /// Example: MakeSlotName("Save", 1) gives "1-Save", which the file methods turn into
        /// 1-Save.dat.
        /// </summary>
        public static string MakeSlotName(string name, int slot)
        {
            return slot + "-" + name;
        }

        public override void DoAwake()
        {
            _des = DES.Create();
            // Key and IV are fixed values set once, and files decrypt only with these same values,
            // so changing them makes existing save files unreadable.
            _des.Key = new byte[] { 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08, };
            _des.IV = new byte[] { 0x08, 0x07, 0x06, 0x05, 0x04, 0x03, 0x02, 0x01, };
        }

        public override void DoDestroy()
        {
            if (_des != null)
            {
                _des.Dispose();
                _des = null;
            }
        }

        /// <summary>
        /// Null is ignored and duplicates collapse in the set. Only slotted data is accepted,
        /// because ReloadSlotData always builds slot-prefixed names for registered objects.
        /// </summary>
        public void AddSlot(IPersistentData slot)
        {
            if (slot == null)
            {
                return;
            }
            if (!slot.HasSlot)
            {
                throw new InvalidOperationException("Provided data is not slotted");
            }
            _loadedSlots.Add(slot);
        }

        /// <summary>
        /// Queues the object instead of writing it; its state is captured when LateUpdate
        /// serializes it.
        /// </summary>
        public void Save(IPersistentData data)
        {
            if (data == null || _pendingSave.Contains(data))
            {
                return;
            }
            _pendingSave.Add(data);
        }

        /// <summary>
        /// Load referenced data
        /// </summary>
        public bool Load(IPersistentData data)
        {
            if (data == null)
            {
                return false;
            }
            // Unslotted data uses its bare id as the file name. FromElementary is called with null
            // when the file is missing, so implementations must accept null; the return value
            // tells whether a file was found.
            var slotName = data.HasSlot ? MakeSlotName(data.DataId, currentSlot) : data.DataId;
            var elemData = Load(slotName);
            data.FromElementary(elemData);
            return elemData != null;
        }

        /// <summary>
        /// Writes only when pausing and returns at once on resume; it covers registered slots only,
        /// not the pending queue.
        /// </summary>
        void OnApplicationPause(bool paused)
        {
            if (!paused)
            {
                return;
            }
            foreach (var data in _loadedSlots)
            {
                var slotName = data.HasSlot ? MakeSlotName(data.DataId, currentSlot) : data.DataId;
                Save(slotName, data.ToElementary());
            }
        }

        void OnApplicationQuit()
        {
            foreach (var data in _loadedSlots)
            {
                var slotName = data.HasSlot ? MakeSlotName(data.DataId, currentSlot) : data.DataId;
                Save(slotName, data.ToElementary());
            }
        }

        /// <summary>
        /// Each queued object is serialized at flush time, so changes made after queueing in the
        /// same frame are included.
        /// </summary>
        void LateUpdate()
        {
            for (var i = 0; i < _pendingSave.Count; ++i)
            {
                var data = _pendingSave[i];
                var slotName = data.HasSlot ? MakeSlotName(data.DataId, currentSlot) : data.DataId;
                Save(slotName, data.ToElementary());
            }
            _pendingSave.Clear();
        }

        /// <summary>
        /// Data passes through a UTF-8 writer, a CryptoStream and a FileStream; the nested usings
        /// dispose the writer first, so the final cipher block is flushed before the file closes.
        /// </summary>
        public void Save(string name, ElementaryType data)
        {
            var fileName = PlatformUtilities.saveDataDirectory + name + SaveFileExtension;
            // Null data means delete; LoadLegacy relies on this to remove the per-module files.
            if (data == null)
            {
                if (File.Exists(fileName))
                {
                    File.Delete(fileName);
                }
                return;
            }
            using (var stream = File.Create(fileName))
            using (var trans = _des.CreateEncryptor())
            using (var crypto = new CryptoStream(stream, trans, CryptoStreamMode.Write))
            using (var writer = new StreamWriter(crypto, Encoding.UTF8))
            {
                var serializer = new JsonWriter(writer);
                // With validation off, LitJson writes whatever token sequence
                // ElementaryType.WriteJson emits without checking its structure.
                serializer.Validate = false;
                ElementaryType.WriteJson(data, serializer);
            }
        }

        public ElementaryType Load(string name)
        {
            // Returns null when the file does not exist; otherwise the file is decrypted and
            // parsed as JSON.
            var fileName = PlatformUtilities.saveDataDirectory + name + SaveFileExtension;
            if (!File.Exists(fileName))
            {
                return null;
            }
            using (var stream = File.OpenRead(fileName))
            using (var trans = _des.CreateDecryptor())
            using (var crypto = new CryptoStream(stream, trans, CryptoStreamMode.Read))
            using (var reader = new StreamReader(crypto))
            {
                var deserializer = new JsonReader(reader);
                return ElementaryType.ReadJson(deserializer);
            }
        }

        /// <summary>
        /// Loads and updates slot-related data
        /// </summary>
        public void ReloadSlotData()
        {
            // Objects that have no file for the current slot receive FromElementary(null).
            foreach (var data in _loadedSlots)
            {
                data.FromElementary(Load(MakeSlotName(data.DataId, currentSlot)));
            }
        }
    }
}
