using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;

using UnityEngine;

using Quarevo.Logger;

/// <summary>
/// Helpers shared by the Quarevo and Factory code: execution time, the application's folders and
/// files, conversions between strings and vectors (invariant culture), resources and prefabs.
/// </summary>
public static class MbUtilities
{
    // Time base of GetExecutionTime
    private static readonly Stopwatch msClock = Stopwatch.StartNew();
    // Separator of the components written by VectorToString and QuaternionToString
    private const char C_VECTOR_SEPARATOR = ';';

    #region Time

    /// <summary>
    /// Milliseconds since the application started.
    /// </summary>
    public static long GetExecutionTime()
    {
        return msClock.ElapsedMilliseconds;
    }

    /// <summary>
    /// Milliseconds since a time given by GetExecutionTime.
    /// </summary>
    public static long GetExecutionTimeSince(long pStartTime)
    {
        return GetExecutionTime() - pStartTime;
    }

    #endregion Time
    #region Folders and files

    /// <summary>
    /// The application's data folder, ending with "/".
    /// </summary>
    public static string GetAssetsDirectory()
    {
        return Application.dataPath + "/";
    }

    /// <summary>
    /// The folder of the files that a site adds to the application's own, ending with "/": the
    /// data folder too.
    /// </summary>
    public static string GetCustomAssetsDirectory()
    {
        return GetAssetsDirectory();
    }

    public static string GetStreamingAssetsPath(string pFileName)
    {
        return Application.streamingAssetsPath + "/" + pFileName;
    }

    public static bool ExistsFile(string pFilePath)
    {
        return File.Exists(pFilePath);
    }

    public static bool ExistsFolder(string pFolderPath)
    {
        return Directory.Exists(pFolderPath);
    }

    public static string ReadFileContent(string pFilePath)
    {
        return File.ReadAllText(pFilePath);
    }

    public static byte[] ReadFileContentAsByteArray(string pFilePath)
    {
        return File.ReadAllBytes(pFilePath);
    }

    /// <summary>
    /// Writes the whole file, creating its folder when needed.
    /// </summary>
    public static void WriteFileContent(string pFilePath, string pContent)
    {
        string lFolder = Path.GetDirectoryName(pFilePath);
        if (!string.IsNullOrEmpty(lFolder)) Directory.CreateDirectory(lFolder);
        File.WriteAllText(pFilePath, pContent);
    }

    public static void DeleteFile(string pFilePath)
    {
        if (File.Exists(pFilePath)) File.Delete(pFilePath);
    }

    /// <summary>
    /// The names of the folder's files with that extension, sorted, without their folder, and
    /// without the extension when asked.
    /// </summary>
    public static List<string> ListFilesFromFolder(string pFolderPath, string pExtension, bool pRemoveExtension)
    {
        List<string> lFiles = new List<string>();
        if (!Directory.Exists(pFolderPath)) return lFiles;

        foreach (string lFile in Directory.GetFiles(pFolderPath, "*" + pExtension).OrderBy(f => f, StringComparer.Ordinal))
        {
            lFiles.Add(pRemoveExtension ? Path.GetFileNameWithoutExtension(lFile) : Path.GetFileName(lFile));
        }
        return lFiles;
    }

    /// <summary>
    /// Keeps at most pMaxFiles files of the folder that start with the prefix and have the
    /// extension: the oldest ones go first.
    /// </summary>
    public static void RemoveOldestFilesFromFolder(string pFolderPath, string pExtension, string pPrefix, int pMaxFiles)
    {
        if (!Directory.Exists(pFolderPath)) return;

        List<FileInfo> lFiles = new DirectoryInfo(pFolderPath).GetFiles(pPrefix + "*" + pExtension)
            .OrderByDescending(f => f.LastWriteTimeUtc).ThenByDescending(f => f.Name, StringComparer.Ordinal).ToList();
        for (int i = pMaxFiles; i < lFiles.Count; ++i)
        {
            lFiles[i].Delete();
        }
    }

    /// <summary>
    /// Copies the file beside itself, the suffix appended to its name before the extension:
    /// "a/config.ini" with "_1" gives "a/config_1.ini".
    /// </summary>
    public static void CopyFileAndAppendToName(string pFilePath, string pSuffix)
    {
        string lCopy = Path.Combine(Path.GetDirectoryName(pFilePath), Path.GetFileNameWithoutExtension(pFilePath) + pSuffix + Path.GetExtension(pFilePath));
        File.Copy(pFilePath, lCopy, true);
    }

    #endregion Folders and files
    #region Conversions

    public static float StringToFloat(string pValue)
    {
        return float.Parse(pValue.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Reads "x;y;z" (commas and parentheses are accepted too).
    /// </summary>
    public static Vector3 StringToVector(string pValue)
    {
        float[] lValues = SplitNumbers(pValue);
        return new Vector3(lValues[0], lValues[1], lValues[2]);
    }

    /// <summary>
    /// Reads "x;y;z;w" as VectorToString's counterpart for quaternions writes it.
    /// </summary>
    public static Quaternion StringToQuaternion(string pValue)
    {
        float[] lValues = SplitNumbers(pValue);
        return new Quaternion(lValues[0], lValues[1], lValues[2], lValues[3]);
    }

    public static string VectorToString(Vector3 pValue)
    {
        return string.Join(C_VECTOR_SEPARATOR.ToString(), new[] { pValue.x, pValue.y, pValue.z }.Select(v => v.ToString("R", CultureInfo.InvariantCulture)));
    }

    public static string QuaternionToString(Quaternion pValue)
    {
        return string.Join(C_VECTOR_SEPARATOR.ToString(), new[] { pValue.x, pValue.y, pValue.z, pValue.w }.Select(v => v.ToString("R", CultureInfo.InvariantCulture)));
    }

    private static float[] SplitNumbers(string pValue)
    {
        return pValue.Trim().Trim('(', ')').Split(new[] { C_VECTOR_SEPARATOR, ',' }, StringSplitOptions.RemoveEmptyEntries).Select(StringToFloat).ToArray();
    }

    /// <summary>
    /// Text to bytes and back, both in UTF-8.
    /// </summary>
    public static byte[] GetBytes(string pValue)
    {
        return Encoding.UTF8.GetBytes(pValue);
    }

    public static string GetString(byte[] pValue)
    {
        return Encoding.UTF8.GetString(pValue);
    }

    /// <summary>
    /// RGBA bytes, four a pixel, to colours.
    /// </summary>
    public static Color[] ConvertByteArrayToColorArray(byte[] pBytes)
    {
        return ConvertByteArrayToColor32Array(pBytes).Select(c => (Color)c).ToArray();
    }

    /// <summary>
    /// RGBA bytes, four a pixel, to colours.
    /// </summary>
    public static Color32[] ConvertByteArrayToColor32Array(byte[] pBytes)
    {
        Color32[] lColors = new Color32[pBytes.Length / 4];
        for (int i = 0; i < lColors.Length; ++i)
        {
            lColors[i] = new Color32(pBytes[i * 4], pBytes[i * 4 + 1], pBytes[i * 4 + 2], pBytes[i * 4 + 3]);
        }
        return lColors;
    }

    public static byte[] ConvertColor32ArrayToByteArray(Color32[] pColors)
    {
        byte[] lBytes = new byte[pColors.Length * 4];
        for (int i = 0; i < pColors.Length; ++i)
        {
            lBytes[i * 4] = pColors[i].r;
            lBytes[i * 4 + 1] = pColors[i].g;
            lBytes[i * 4 + 2] = pColors[i].b;
            lBytes[i * 4 + 3] = pColors[i].a;
        }
        return lBytes;
    }

    public static string NewGuid()
    {
        return Guid.NewGuid().ToString();
    }

    #endregion Conversions
    #region Objects

    /// <summary>
    /// Hands the marked fields of one object to the other: each field of the target that carries
    /// the attribute (protected and inherited ones included) takes the value of the source's field
    /// of the same name. A required field that the source does not hold is logged as an error.
    /// </summary>
    public static void CopyFieldsBetween(object pSource, object pTarget, Type pAttribute, bool pRequired)
    {
        foreach (FieldInfo lTargetField in GetAllFields(pTarget.GetType()))
        {
            if (!lTargetField.IsDefined(pAttribute, true)) continue;

            FieldInfo lSourceField = GetAllFields(pSource.GetType()).FirstOrDefault(f => f.Name == lTargetField.Name);
            if (lSourceField == null)
            {
                if (pRequired) MbLogger.LogError("Field " + lTargetField.Name + " required by " + pTarget.GetType().Name + " is missing from " + pSource.GetType().Name);
                continue;
            }
            lTargetField.SetValue(pTarget, lSourceField.GetValue(pSource));
        }
    }

    private static IEnumerable<FieldInfo> GetAllFields(Type pType)
    {
        for (Type lType = pType; lType != null; lType = lType.BaseType)
        {
            foreach (FieldInfo lField in lType.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                yield return lField;
            }
        }
    }

    #endregion Objects
    #region Resources

    /// <summary>
    /// Instantiates the resource at this path under Resources and names the copy; null when the
    /// resource does not exist.
    /// </summary>
    public static T LoadAssetFromResourcesAndInstanciate<T>(string pPath, string pName) where T : UnityEngine.Object
    {
        T lAsset = Resources.Load<T>(pPath);
        if (lAsset == null)
        {
            MbLogger.LogError("Resource not found: " + pPath);
            return null;
        }
        T lObject = UnityEngine.Object.Instantiate(lAsset);
        lObject.name = pName;
        return lObject;
    }

    public static Texture2D LoadTextureFromFile(string pFilePath)
    {
        if (!File.Exists(pFilePath))
        {
            MbLogger.LogError("Texture not found: " + pFilePath);
            return null;
        }
        Texture2D lTexture = new Texture2D(2, 2);
        lTexture.name = Path.GetFileNameWithoutExtension(pFilePath);
        lTexture.LoadImage(File.ReadAllBytes(pFilePath));
        return lTexture;
    }

    /// <summary>
    /// A clip read from a 16-bit PCM wave file (its format chunk gives the channels and the rate, its
    /// data chunk the samples); null when the file does not exist.
    /// </summary>
    public static AudioClip LoadAudioClipFromFile(string pFilePath, bool p3D)
    {
        if (!File.Exists(pFilePath))
        {
            MbLogger.LogError("Sound not found: " + pFilePath);
            return null;
        }
        byte[] lBytes = File.ReadAllBytes(pFilePath);
        int lChannels = BitConverter.ToInt16(lBytes, 22);
        float[] lData = new float[BitConverter.ToInt32(lBytes, 40) / 2];
        for (int i = 0; i < lData.Length; ++i) lData[i] = BitConverter.ToInt16(lBytes, 44 + i * 2) / 32768f;
        AudioClip lClip = AudioClip.Create(Path.GetFileNameWithoutExtension(pFilePath), lData.Length / lChannels, lChannels, BitConverter.ToInt32(lBytes, 24), false);
        lClip.SetData(lData, 0);
        return lClip;
    }

    #endregion Resources
    #region System

    /// <summary>
    /// The IPv4 address of this machine on its network; the loopback address when it has none.
    /// </summary>
    public static string GetLocalIPAddress()
    {
        try
        {
            foreach (IPAddress lAddress in Dns.GetHostEntry(Dns.GetHostName()).AddressList)
            {
                if (lAddress.AddressFamily == AddressFamily.InterNetwork && !IPAddress.IsLoopback(lAddress)) return lAddress.ToString();
            }
        }
        catch (SocketException) { }
        return IPAddress.Loopback.ToString();
    }

    /// <summary>
    /// Quits the application now (pForce is not read: the quit is the same either way).
    /// </summary>
    public static void ExitImmediately(bool pForce)
    {
        MbLogger.LogInfo("Exit requested");
        Application.Quit();
    }

    /// <summary>
    /// Shuts the machine down after the delay (ms), then quits the application. The simulator's
    /// stations run Windows; on another system the machine is left on.
    /// </summary>
    public static void TurnOffOS(int pDelayMs)
    {
        if (Environment.OSVersion.Platform == PlatformID.Win32NT)
        {
            MbLogger.LogInfo("Shutting the machine down in " + pDelayMs + " ms");
            Process.Start(new ProcessStartInfo("shutdown", "/s /t " + (pDelayMs / 1000)) { UseShellExecute = false, CreateNoWindow = true });
        }
        else
        {
            MbLogger.LogWarning("Turning the machine off is done on Windows stations only");
        }
        ExitImmediately(true);
    }

    public static void SetFantasticQualitySettings()
    {
        QualitySettings.SetQualityLevel(QualitySettings.names.Length - 1, true);
    }

    #endregion System
}
