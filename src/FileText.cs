/*
 * Provides file helpers reached through the static Instacne set in Awake. CreateFile adds the
 * lines of an existing file, named by a localized key under UIViewManger.FilePath, to the given
 * text and writes the result to path/name.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class FileText : MonoBehaviour {
    public static FileText Instacne;

    void Awake()
    {
        Instacne = this;
    }
    void Start () {
	}
    /// <summary>
    /// 是否存在目录
    /// </summary>
    /// <param name="mFileName">名字</param>
    public bool IsHaveFile(string mFileName) {
        // Only a directory counts here; a plain file at this path gives false.
        if (Directory.Exists(mFileName))
            return true;
        else
            return false;
    }
    /// <summary>
    /// 创建文件
    /// </summary>
    /// <param name="name">名字</param>
    /// <param name="info">信息</param>
    public void CreateFile(string path, string name, string info)
    {
        if (File.Exists(UIViewManger.FilePath + "/" + Localization.Get("message010")))
        {
            // ServerData.ModelInfo is replaced by the file's lines. With info "A" and lines "x"
            // and "y", the written text is "A\nx\ny".
            ServerData.ModelInfo = LoadFile(UIViewManger.FilePath + "/" + Localization.Get("message010"));
            for (int i = 0; i < ServerData.ModelInfo.Count; i++)
            {
                info = info + "\n" + ServerData.ModelInfo[i];
            }
        }
        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }
        // WriteAllText overwrites any file already at path/name.
        File.WriteAllText(path + "/" + name, info);
    }
    /// <summary>
    /// 读取文件地固定地址
    /// </summary>
    public List<string> LoadFile(string name)
    {
        StreamReader sr = null;

        try
        {
            sr = File.OpenText(name);
        }
        catch (System.Exception)
        {
            throw;
        }

        string line;
        List<string> info = new List<string>();
        // Each line becomes one entry without its line ending, and an empty file gives an empty
        // list.
        while ((line = sr.ReadLine()) != null)
        {
            info.Add(line);
        }
        sr.Close();
        sr.Dispose();
        return info;
    }
    /// <summary>
    /// 获得最后更新记录
    /// </summary>
    public string LoadLastPath(string mPath) {
        string[] dirPath = Directory.GetDirectories(mPath);
        // Returns the text between the first and second '0' in the full path of the last entry
        // GetDirectories returns. It throws when there are no subdirectories or that path has no
        // '0'.
        return dirPath[dirPath.Length - 1].Split('0') [1];
    }
    /// <summary>
    /// 删除文件
    /// </summary>
    /// <param name="name">文件名字</param>
    public void DeleteFile(string name)
    {
        File.Delete(name);
    }
}
