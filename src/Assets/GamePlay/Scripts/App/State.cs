/*
 * Keeps game state as a map from names to untyped values, and leaves saving and loading to
 * subclasses through Save and Load. Subclasses also get helpers: a CRC32 checksum over the first
 * bytes of a file, an XML attribute read that falls back to an empty string, and a parser that
 * turns stored text into a bool, a float or a string.
 */
using System.Collections.Generic;
using System.Xml;
using System.IO;

/// <summary>
/// Структура для хранения состояния игры
/// </summary>
public abstract class State {
    /// <summary>
    /// The states property returns this same instance, so callers can change entries without going
    /// through SetState.
    /// </summary>
    protected Dictionary<string, object> m_states = new Dictionary<string, object>();

    /// <summary>
    /// Карта состояний
    /// </summary>
    public Dictionary<string, object> states {
        get { return m_states; }
    }

    /// <summary>
    /// Записывает состояние
    /// </summary>
    /// <param name="stateName">Имя состояния</param>
    /// <param name="stateValue">Значение состояния</param>
    public virtual void SetState(string stateName, object stateValue) {
        // Adds the name or replaces its value, so each name holds exactly one value.
        if (m_states.ContainsKey(stateName)) {
            m_states[stateName] = stateValue;
        } else {
            m_states.Add(stateName, stateValue);
        }
    }

    /// <summary>
    /// Возвращает состояние по имени
    /// </summary>
    /// <param name="stateName">Имя состояния</param>
    /// <returns>Значение состояния или null</returns>
    public virtual object GetState(string stateName) {
        if (m_states.ContainsKey(stateName)) {
            return m_states[stateName];
        }
        // A missing name and a stored null both give null here; HasState tells the two apart.
        return null;
    }

    public virtual bool HasState(string stateName) {
        return m_states.ContainsKey(stateName);
    }

    /// <summary>
    /// Удаляет состояния
    /// </summary>
    /// <param name="stateName">Имя состояния</param>
    public virtual void RemoveState(string stateName) {
        if (m_states.ContainsKey(stateName)) {
            m_states.Remove(stateName);
        }
    }

    /// <summary>
    /// Удаляет все состояния
    /// </summary>
    public virtual void ResetStates() {
        m_states.Clear();
    }

    /// <summary>
    /// Сохраняет состояния
    /// </summary>
    public abstract void Save();

    /// <summary>
    /// Загружает состояния
    /// </summary>
    /// <param name="fileName">Имя файла</param>
    /// <returns>Успешно</returns>
    public abstract bool Load(string fileName);


    protected int GetFileSize(string fileName)
    {
        FileInfo fileInfo = new FileInfo(fileName);
        return (int)fileInfo.Length;
    }

    protected uint CalcChecksumForFile(string fileName, int sizeOffset = 0)
    {
        // sizeOffset leaves bytes off the end: a 100-byte file with sizeOffset 4 is hashed over
        // its first 96 bytes only.
        int length = GetFileSize(fileName) - sizeOffset;
        uint result = 0;
        using (BinaryReader br = new BinaryReader(File.Open(fileName, FileMode.Open)))
        {
            result = MathUtilities.Crc32(0, br.ReadBytes(length), length);
        }
        return result;
    }

    protected string GetSafeNodeAttribute(XmlNode xNode, string sAttributeName) {
        try {
            // An absent attribute gives an empty string, and so does any exception, which is
            // logged first.
            if (xNode.OuterXml.IndexOf(sAttributeName + "=\"") > -1) {
                return xNode.Attributes.GetNamedItem(sAttributeName).Value;
            }
            return string.Empty;
        } catch (System.Exception e) {
            DebugUtils.Log(e.ToString());
        }
        return string.Empty;
    }

    protected virtual object GetValue(string value) {
        try {
            // The order of tries matters: "True" becomes a bool, "1.5" a float (parsed with the
            // current culture), and "abc" stays a string.
            return bool.Parse(value);
        } catch (System.Exception) {
            try {
                return float.Parse(value);
            } catch (System.Exception) {
                return value;
            }
        }
    }
}
