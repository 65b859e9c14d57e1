/*
 * A two-layer key-value store for game state. Set methods write only to the in-memory Temp
 * dictionaries. SaveGame first has GameController save player data, then copies every pending
 * entry into PlayerPrefs and flushes. Get methods prefer a pending value and fall back to
 * PlayerPrefs, and has methods check both layers. The GameObject overloads build a per-object key
 * from the active scene name, the given name, the object's name and its position text.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

public class SaveManager : MonoBehaviour
{
    public static SaveManager instance;

    public Dictionary<string, string> TempStrings = new Dictionary<string, string>();
    public Dictionary<string, float> TempFloats = new Dictionary<string, float>();
    public Dictionary<string, int> TempInts = new Dictionary<string, int>();

    #region Saving Logic

    void Awake()
    {

        // The first instance becomes the shared one and a later duplicate destroys its GameObject.
        if (instance == null)
        {
            instance = this;
        }

        if (instance != null && instance != this)
        {
            Destroy(gameObject);
        }

        DontDestroyOnLoad(this);
    }

    public void NewSaveFile()
    {

    }

    public void RevertToLastSave()
    {
        // New dictionaries replace the old ones instead of clearing them, so pending changes are
        // dropped and reads fall back to the last saved PlayerPrefs values.
        TempStrings = new Dictionary<string, string>();
        TempFloats = new Dictionary<string, float>();
        TempInts = new Dictionary<string, int>();
    }

    public void SaveGame()
    {
        GameController.instance.SavePlayerData();
        // Pending dictionaries are not emptied after saving, so their entries keep overriding
        // PlayerPrefs and are written again on every save.
        foreach (KeyValuePair<string, string> str in TempStrings)
        {
            PlayerPrefs.SetString(str.Key, str.Value);
            PlayerPrefs.Save();

            Debug.Log("SAVED: " + str.Key + " ~ " + str.Value);
        }
        foreach (KeyValuePair<string, float> flo in TempFloats)
        {
            PlayerPrefs.SetFloat(flo.Key, flo.Value);
            PlayerPrefs.Save();

            Debug.Log("SAVED: " + flo.Key + " ~ " + flo.Value);
        }
        foreach (KeyValuePair<string, int> ints in TempInts)
        {
            PlayerPrefs.SetInt(ints.Key, ints.Value);
            PlayerPrefs.Save();

            Debug.Log("SAVED: " + ints.Key + " ~ " + ints.Value);
        }

        UIManager.instance.SaveIconAppear();
        PlayerPrefs.Save();
    }

    /// <summary>
    /// This flushes only what PlayerPrefs already holds; pending Temp values are not written.
    /// </summary>
    public void SaveAll()
    {
       
            PlayerPrefs.Save();
    }

    public void DeleteData()
    {
        // Erases all PlayerPrefs, including settings such as the control scheme, not only game
        // progress, and the pending changes, so nothing deleted is read or saved again.
        PlayerPrefs.DeleteAll();
        RevertToLastSave();
    }

    #endregion

    #region Strings

    public void SetString(string name, GameObject obj, string value)
    {
        // The key is the scene name, name, object name and Vector3 text joined together, so moving
        // an object or renaming the scene gives a different key and earlier values are not found.
        string key = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + name + obj.name + obj.transform.position;
        if (TempStrings.ContainsKey(key))
        {
            TempStrings[key] = value;
        }
        else
        {
            TempStrings.Add(key, value);
        }
    }
    /// <summary>
    /// Plain overloads use the name unchanged, so they never collide with the per-object keys built
    /// above.
    /// </summary>
    public void SetString(string name, string value)
    {
        if (TempStrings.ContainsKey(name))
        {
            TempStrings[name] = value;
        }
        else
        {
            TempStrings.Add(name, value);
        }
    }

    public string GetString(string name, GameObject obj)
    {
        string key = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + name + obj.name + obj.transform.position;
        if (TempStrings.ContainsKey(key))
        {
            return TempStrings[key];
        }
        else
        {
            // A key absent from both layers returns PlayerPrefs' default empty string.
            return PlayerPrefs.GetString(key);
        }
    }
    public string GetString(string name)
    {
        if (TempStrings.ContainsKey(name))
        {
            return TempStrings[name];
        }
        else
        {
            return PlayerPrefs.GetString(name);
        }
    }

    public bool hasString(string name, GameObject obj)
    {
        string key = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + name + obj.name + obj.transform.position;
        // PlayerPrefs.HasKey ignores the stored type, so a key saved as a string also makes hasInt
        // and hasFloat true.
        if (PlayerPrefs.HasKey(key))
        {
            return true;
        }
        if (TempStrings.ContainsKey(key))
        {
            return true;
        }
        return false;
    }

    public bool hasString(string name)
    {
        if (PlayerPrefs.HasKey(name))
        {
            return true;
        }
        if (TempStrings.ContainsKey(name))
        {
            return true;
        }
        return false;
    }

    #endregion

    #region Ints

    public void SetInt(string name, GameObject obj, int value)
    {
        string key = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + name + obj.name + obj.transform.position;
        if (TempInts.ContainsKey(key))
        {
            TempInts[key] = value;
        }
        else
        {
            TempInts.Add(key, value);
        }
    }

    public void SetInt(string name, int value)
    {
        if (TempInts.ContainsKey(name))
        {
            TempInts[name] = value;
        }
        else
        {
            TempInts.Add(name, value);
        }
    }

    public int GetInt(string name, GameObject obj)
    {
        string key = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + name + obj.name + obj.transform.position;
        if (TempInts.ContainsKey(key))
        {
            return TempInts[key];
        }
        else
        {
            // An absent key returns 0, which is why ObjectHitBehaviour checks hasInt before
            // reading HP.
            return PlayerPrefs.GetInt(key);
        }
    }

    public int GetInt(string name)
    {
        if (TempInts.ContainsKey(name))
        {
            return TempInts[name];
        }
        else
        {
            return PlayerPrefs.GetInt(name);
        }
    }

    public bool hasInt(string name, GameObject obj)
    {
        string key = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + name + obj.name + obj.transform.position;
        if (PlayerPrefs.HasKey(key))
        {
            return true;
        }
        if (TempInts.ContainsKey(key))
        {
            return true;
        }
        return false;
    }

    public bool hasInt(string name)
    {
        if (PlayerPrefs.HasKey(name))
        {
            return true;
        }
        if (TempInts.ContainsKey(name))
        {
            return true;
        }
        return false;
    }

    #endregion

    #region Floats

    /// <summary>
    /// Floats follow the same pending-then-PlayerPrefs pattern, with per-object and plain keys.
    /// </summary>
    public void SetFloat(string name, GameObject obj, float value)
    {
        string key = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + name + obj.name + obj.transform.position;
        if (TempFloats.ContainsKey(key))
        {
            TempFloats[key] = value;
        }
        else
        {
            TempFloats.Add(key, value);
        }
    }

    public void SetFloat(string name, float value)
    {
        if (TempFloats.ContainsKey(name))
        {
            TempFloats[name] = value;
        }
        else
        {
            TempFloats.Add(name, value);
        }
    }

    public float GetFloat(string name)
    {
        if (TempFloats.ContainsKey(name))
        {
            return TempFloats[name];
        }
        else
        {
            return PlayerPrefs.GetFloat(name);
        }
    }

    public float GetFloat(string name, GameObject obj)
    {
        string key = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + name + obj.name + obj.transform.position;
        if (TempFloats.ContainsKey(key))
        {
            return TempFloats[key];
        }
        else
        {
            return PlayerPrefs.GetFloat(key);
        }
    }

    public bool hasFloat(string name, GameObject obj)
    {
        string key = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + name + obj.name + obj.transform.position;
        if (PlayerPrefs.HasKey(key))
        {
            return true;
        }
        if (TempFloats.ContainsKey(key))
        {
            return true;
        }
        return false;
    }

    public bool hasFloat(string name)
    {
        if (PlayerPrefs.HasKey(name))
        {
            return true;
        }
        if (TempFloats.ContainsKey(name))
        {
            return true;
        }
        return false;
    }

    #endregion
}
