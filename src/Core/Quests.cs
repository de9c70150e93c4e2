/*
 * Supports quests with text lookup, save registers and a quest node base. A node must be
 * initialized with the player container before Enable, which passes that stored container on.
 * Derived nodes raise OnUpdate and OnProcess only through the protected publishers, and Save tags
 * a fresh register with the node's guid.
 */
using System.Text.Json;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Save.Logic;
using UnityEngine;

namespace ElleLia
{
    public static class LocalizationManager
    {
        // The text of p_key in the table "p_table.json", shipped as an embedded resource.
        public static string GetLocalizedText(string p_table, string p_key)
        {
            using Stream table = typeof(LocalizationManager).Assembly.GetManifestResourceStream(p_table + ".json");
            // The table is loaded and parsed on every call, and a missing resource or key throws.
            return JsonSerializer.Deserialize<Dictionary<string, string>>(table)[p_key];
        }
    }
}

namespace ElleLia.Core.Save.Logic
{
    public interface ISaveRegisterController
    {
        void SetValue<T>(int index, T value);
    }

    public interface ILoadRegisterController
    {
        T GetValue<T>(int index);
    }

    public class SaveRegister : ISaveRegisterController, ILoadRegisterController
    {
        private readonly Dictionary<int, object> _values = new();

        public SaveRegister(string p_guid) => Guid = p_guid;

        public string Guid { get; }

        /// <summary>
        /// Writing the same index again overwrites the earlier value.
        /// </summary>
        public void SetValue<T>(int index, T value) => _values[index] = value;

        /// <summary>
        /// An index never set throws, and the unboxing cast needs the exact stored type; for
        /// example, an int stored and read as float throws.
        /// </summary>
        public T GetValue<T>(int index) => (T)_values[index];
    }
}

namespace ElleLia.Core.Quests.Logic
{
    public abstract class QuestNode : ScriptableObject
    {
        private IObjectContainer _playerContainer;

        public event Action OnUpdate;
        public event Action OnProcess;

        public abstract string GetObjectiveText();

        protected abstract void OnInitialize(IObjectContainer p_playerContainer);
        protected abstract void OnEnabled(IObjectContainer p_playerContainer);
        protected abstract void OnDisabled(IObjectContainer p_playerContainer);
        protected abstract void ResetData();
        protected abstract string SaveRegisterGuid();
        protected abstract void OnSave(ISaveRegisterController p_register);
        protected abstract void OnLoad(ILoadRegisterController p_register);

        public void Initialize(IObjectContainer p_playerContainer)
        {
            _playerContainer = p_playerContainer;
            OnInitialize(p_playerContainer);
        }

        /// <summary>
        /// Before Initialize, this passes null.
        /// </summary>
        public void Enable() => OnEnabled(_playerContainer);

        public SaveRegister Save()
        {
            SaveRegister register = new(SaveRegisterGuid());
            OnSave(register);
            return register;
        }

        // Reads the register only when it was saved under this node's guid.
        public void Load(SaveRegister p_register)
        {
            if (p_register.Guid == SaveRegisterGuid())
                OnLoad(p_register);
        }

        protected void PublishOnUpdate() => OnUpdate?.Invoke();
        protected void PublishOnProcess() => OnProcess?.Invoke();
    }
}
