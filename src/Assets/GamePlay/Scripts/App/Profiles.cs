/*
 * Keeps the static list of loaded profiles with an index to the current one, and maps them to XML
 * files in a per-product folder under the user's application data. Load reads every .xml file
 * there, deletes files that fail to load and records their names as corrupt, then makes sure one
 * profile is current. Remove and Clear delete the profile files as well as the list entries. The
 * current index is set by SetCurrent, Load and Clear, while the isCurrent flags are also set by
 * Add.
 */
using System.Collections.Generic;

/// <summary>
/// Утилитный класс доступа к профилям
/// </summary>
public static class Profiles {
    /// <summary>
    /// Saved into each profile file; Profile.Load rejects any file whose Version attribute differs,
    /// and Load here then deletes that file.
    /// </summary>
    public const int Version = 1;
    private static List<Profile> m_Profiles = new List<Profile>();
    /// <summary>
    /// Read by current; set by SetCurrent, Load and Clear.
    /// </summary>
    private static int m_CurrentIndex = 0;

    /// <summary>
    /// File names, without extension, of profiles that failed to load; Load appends to it and never
    /// clears it, so entries pile up across calls.
    /// </summary>
    private static List<string> m_corruptProfiles = new List<string>();


    /// <summary>
    /// Текущий профиль
    /// </summary>
    public static Profile current {
        get {
            if (m_Profiles.Count > 0) {
                return m_Profiles[m_CurrentIndex];
            }
            return null;
        }
    }

    /// <summary>
    /// Добавляет профиль
    /// </summary>
    /// <param name="name">Имя профиля</param>
    /// <param name="asCurrent">Сделать текущим</param>
    /// <returns>Профиль добавлен (не существовал до добавления)</returns>
    public static bool AddProfile(string name, bool asCurrent = false) {
        Profile profile = new Profile(name);
        return Add(profile, asCurrent);
    }

    /// <summary>
    /// Returns false without changes when a profile with the same name exists. With asCurrent the
    /// flags of all others are cleared, but m_CurrentIndex stays as it was, so current keeps
    /// returning the previous index until SetCurrent is called.
    /// </summary>
    public static bool Add(Profile profile, bool asCurrent) {
        for (int i = 0; i < m_Profiles.Count; i++) {
            if (m_Profiles[i].name == profile.name) {
                return false;
            }
        }

        if (asCurrent) {
            for (int i = 0; i < m_Profiles.Count; i++) {
                m_Profiles[i].isCurrent = false;
            }
        }

        profile.isCurrent = asCurrent;
        m_Profiles.Add(profile);
        return true;
    }


    /// <summary>
    /// Возвращает список имен профилей
    /// </summary>
    /// <returns>Список имен</returns>
    public static List<string> GetProfileNames() {
        List<string> nameMap = new List<string>();
        for (int i = 0; i < m_Profiles.Count; i++) {
            nameMap.Add(m_Profiles[i].name);
        }
        return nameMap;
    }

    /// <summary>
    /// Устанавливает текущим профиль
    /// </summary>
    /// <param name="name">Имя профиля</param>
    public static void SetCurrent(string name) {
        // All profiles are visited, so every other profile loses its flag; an unknown name clears
        // every flag and leaves the index unchanged.
        for (int i = 0; i < m_Profiles.Count; i++) {
            if (m_Profiles[i].name == name) {
                m_Profiles[i].isCurrent = true;
                m_CurrentIndex = i;
            } else {
                m_Profiles[i].isCurrent = false;
            }
        }
    }

    /// <summary>
    /// Удаляет профиль
    /// </summary>
    /// <param name="name">Имя профиля</param>
    public static void Remove(string name) {
        // Only the first profile with that name is removed; a failed file delete is logged and
        // does not undo the list removal.
        for (int i = 0; i < m_Profiles.Count; i++) {
            if (m_Profiles[i].name == name) {
                m_Profiles.Remove(m_Profiles[i]);
                try {
                    System.IO.File.Delete(GetSavePath() + "/" + name + ".xml");
                } catch (System.Exception e) {
                    DebugUtils.Log(e.ToString());
                }


                break;
            }
        }
    }

    /// <summary>
    /// Удаляет все профили
    /// </summary>
    public static void Clear() {
        // Each Remove also deletes that profile's file from disk.
        while (m_Profiles.Count > 0) {
            Remove(m_Profiles[0].name);
        }
        m_CurrentIndex = 0;
    }

    /// <summary>
    /// Применяет текущие параметры
    /// </summary>
    public static void ApplyCurrent() {
        // Goes by the isCurrent flags rather than the current index, so each flagged profile is
        // applied, in list order.
        for (int i = 0; i < m_Profiles.Count; i++) {
            if (m_Profiles[i].isCurrent) {
                m_Profiles[i].Apply();
            }
        }
    }

    /// <summary>
    /// Возвращает путь для сохранения файла для текущей версии
    /// </summary>
    /// <returns>Путь</returns>
    public static string GetSavePath() {
        string rootSavePath = string.Empty;

        // Survey takes precedence over the collector's edition suffix, and the folder is created
        // on first use.
        rootSavePath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) +
            "/" + App.COMPANY_NAME +
            "/" + App.PRODUCT_NAME;
        if (App.SURVEY)     rootSavePath += "_Survey";
        else if (App.COLLECTORS_EDITION) rootSavePath += "_CE";
        if (rootSavePath.Length > 0 && !System.IO.Directory.Exists(rootSavePath)) {
            System.IO.Directory.CreateDirectory(rootSavePath);
        }

        return rootSavePath;
    }

    /// <summary>
    /// Сохарняет все профили
    /// </summary>
    public static void Save() {
        for (int i = 0; i < m_Profiles.Count; i++) {
            m_Profiles[i].Save();
        }
    }

    /// <summary>
    /// Загружает профили
    /// </summary>
    public static bool Load() {
        // Directory.GetFiles returns full paths, which Profile.Load accepts as they are.
        m_Profiles.Clear();
        string path = GetSavePath();
        string[] files = System.IO.Directory.GetFiles(path);

        bool currentFound = false;
        int index = 0;
        foreach (string fileName in files) {
            Profile profile = new Profile();
            // Keeps only names whose first ".xml" is at the very end: "a.xml" passes, while
            // "a.xml.tmp" and "a.xml.xml" are skipped.
            if (fileName.IndexOf (".xml") != fileName.Length - 4) {
                continue;
            }
            if (profile.Load(fileName)) {
                m_Profiles.Add(profile);
                if (profile.isCurrent) {
                    currentFound = true;
                    // index counts only loaded profiles, so it matches the position in m_Profiles;
                    // with several files flagged current, the last one loaded wins.
                    m_CurrentIndex = index;
                }
                index++;
            } else {
                            
                System.IO.FileInfo fi = new System.IO.FileInfo(fileName);
                // A file that fails to load, for example on a checksum or version mismatch, is
                // deleted, and its name up to the last dot ("a.xml" gives "a") is kept in
                // corruptProfiles.
                m_corruptProfiles.Add(fi.Name.Substring(0, fi.Name.LastIndexOf(".")));
                DebugUtils.Log(m_corruptProfiles[m_corruptProfiles.Count-1]);
                System.IO.File.Delete(fileName);
            }
        }

        // When no loaded file was flagged current, the first profile becomes current, so the
        // result below is true exactly when at least one profile loaded.
        if (m_Profiles.Count > 0 && !currentFound) {
            m_CurrentIndex = 0;
            current.isCurrent = true;
            currentFound = true;
        }

        return m_Profiles.Count > 0 && currentFound;
    }

    public static List<string> corruptProfiles {
        get { return m_corruptProfiles; }
    }
}
