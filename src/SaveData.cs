/*
 * Saves and loads game data under the app's persistent data path. ISaveData types supply their own
 * Save and Load. BaseSaveDataContents gives them helpers for the save directory, plain text and
 * binary writes, and AES-CBC encrypted files whose random IV is stored ahead of the ciphertext.
 * SaveData is a singleton that keeps one instance per ISaveData type, created on first use, and
 * forwards Save and Load to it while logging failures.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.IO;

public interface ISaveData
{
	// セーブ
	bool Save();

	// ロード
	bool Load();
}

public class BaseSaveDataContents : MonoBehaviour
{
	/// <summary>
	/// Appended straight to Application.persistentDataPath, so the leading slash is what separates
	/// the two.
	/// </summary>
	protected const string SaveDirectoryPath = "/Save";

	/// <summary>
	/// Both WriteDataToBinary and ReadDataToBinary use this key, so a file written under one key
	/// cannot be read back under another.
	/// </summary>
	private byte[] key = Convert.FromBase64String("SAVEDATAKEYPLACEHOLDERSAVEDATAKE");

// セーブデータディレクトリの作成
	protected bool CreateDirectoryOfCheck()
	{
		// Returns false and logs rather than throwing when the check or creation fails; an
		// existing directory counts as success.
		try
		{
			if(!Directory.Exists(Application.persistentDataPath + SaveDirectoryPath))
			{
				Directory.CreateDirectory(Application.persistentDataPath + SaveDirectoryPath);
			}
		}
		catch(System.Exception e)
		{
			Debug.LogError( e.Message );
			return false;
		}
		return true;

	}

	// 指定したセーブデータが存在するか
	protected bool SaveFileExists(string saveFilePath)
	{
		if(!File.Exists(saveFilePath))
		{
			return false;
		}
		return true;
	}

	// テキスト形式で書き込み
	protected bool WriteDataToString(string saveFilePath, string saveData)
	{
		try
		{
			// FileMode.Create truncates any existing file, so the new text fully replaces the old
			// save.
			FileStream saveFile = new FileStream(saveFilePath, FileMode.Create, FileAccess.Write);
			StreamWriter writer = new StreamWriter(saveFile);
			saveFile.Seek(0, SeekOrigin.Begin);
			writer.Write(saveData);
			// Closing the writer flushes its buffer and also closes saveFile.
			writer.Close();
		}
		catch(System.Exception e)
		{
			Debug.LogError( e.Message );
			return false;
		}
		return true;
	}

	// バイナリ形式で書き込み
	protected bool WriteDataToBinary2(string saveFilePath, byte[] saveByte)
	{
		try
		{
			FileStream saveFile = new FileStream(saveFilePath, FileMode.Create, FileAccess.Write);
			BinaryWriter writer = new BinaryWriter(saveFile);
			saveFile.Seek(0, SeekOrigin.Begin);
			// Writes the array as raw bytes with no length prefix, so the file length equals
			// saveByte.Length.
			writer.Write(saveByte);
			saveFile.Close();
		}
		catch(System.Exception e)
		{
			Debug.LogError( e.Message );
			return false;
		}
		return true;
	}

	// バイナリ形式での読み込み（暗号化なし）
	protected byte[] ReadDataToBinary2(string saveFilePath)
	{
		byte[] saveByte;

		try
		{
			FileStream saveFile = new FileStream(saveFilePath, FileMode.Open, FileAccess.Read);
			saveFile.Seek(0, SeekOrigin.Begin);
			saveByte = new byte[saveFile.Length];

			for(int i = 0; i < saveFile.Length; i++)
			{
				saveByte[i] = (byte)saveFile.ReadByte();
			}
			saveFile.Close();
		}
		catch(System.Exception e)
		{
			Debug.LogError( e.Message );
			// On any failure, such as a missing file, an empty array is returned instead of null,
			// so callers can test Length.
			return new byte[0];
		}

		return saveByte;
	}

//セーブデータをバイナリフォーマットに暗号化して保存
	public bool WriteDataToBinary(string saveFilePath, byte[] saveByte)
	{
		// 暗号化する設定
		RijndaelManaged rijndael = new RijndaelManaged();
		rijndael.BlockSize = 128;
		rijndael.KeySize = 128;
		rijndael.Mode = CipherMode.CBC;
		rijndael.Padding = PaddingMode.PKCS7;
		// A fresh random IV for each save makes identical data encrypt differently each time; the
		// IV is not secret and is stored unencrypted.
		rijndael.GenerateIV();
		byte[] iv = rijndael.IV;
		rijndael.Key = key;
		ICryptoTransform encryptor = rijndael.CreateEncryptor();
		// セーブデータ書き出し
		FileStream saveFile = new FileStream(saveFilePath, FileMode.Create, FileAccess.Write);
		// File layout is the 16-byte IV followed by PKCS7-padded ciphertext; for example, 20 bytes
		// of data become 16 + 32 = 48 bytes.
		saveFile.Write(iv, 0, 16);
		CryptoStream crypto = new CryptoStream(saveFile, encryptor, CryptoStreamMode.Write);
		
		crypto.Write(saveByte, 0, saveByte.Length);
		
		// Closing the CryptoStream writes the final padded block; nothing in this method catches
		// I/O errors, so they reach the caller.
		crypto.Close();
		encryptor.Dispose();
		saveFile.Close();
		return true;
	}
		
// セーブデータを復号して読み込み
	public byte[] ReadDataToBinary(string saveFilePath)
	{
		// 復号する設定
		RijndaelManaged rijndael = new RijndaelManaged();
		rijndael.BlockSize = 128;
		rijndael.KeySize = 128;
		rijndael.Mode = CipherMode.CBC;
		rijndael.Padding = PaddingMode.PKCS7;
		byte[] iv = new byte[16];
		rijndael.Key = key;
		// セーブデータ読み込み
		FileStream saveFile = new FileStream(saveFilePath, FileMode.Open, FileAccess.Read);
		// Reads back the IV that WriteDataToBinary put first; it has to be assigned before
		// CreateDecryptor, which takes the current Key and IV.
		saveFile.Read(iv, 0, 16);
		rijndael.IV = iv;
		ICryptoTransform decryptor = rijndael.CreateDecryptor();
		CryptoStream crypto = new CryptoStream(saveFile, decryptor, CryptoStreamMode.Read);
		// The UTF8 encoding only affects character reads; ReadBytes returns the raw decrypted
		// bytes.
		BinaryReader reader = new BinaryReader(crypto, Encoding.UTF8);

		// The decrypted bytes are read in 1024-byte chunks until the end, so the whole save is returned.
		MemoryStream output = new MemoryStream();
		byte[] chunk;
		// ReadBytes returns a short chunk near the end and an empty one at the end, which stops
		// the loop; a wrong key or altered file usually fails the padding check here and throws a
		// CryptographicException.
		while((chunk = reader.ReadBytes(1024)).Length > 0)
		{
			output.Write(chunk, 0, chunk.Length);
		}
		byte[] readBuffer = output.ToArray();
		saveFile.Close();
		crypto.Close();
		decryptor.Dispose();
		reader.Close();
		return readBuffer;
	}
}
	
public class SaveData : Singleton<SaveData>
{
    /// <summary>
    /// Keyed by the type's full name, so each ISaveData type has one shared instance used by Save,
    /// Load and GetContentsInstance.
    /// </summary>
    private Dictionary<string, ISaveData> saveDataList = new Dictionary<string, ISaveData>();

    // セーブデータの保存
	public bool SaveToBinary<T>() where T : ISaveData, new()
    {
        // Makes sure the lookup below finds an entry; a Save<T> before any Load<T> saves a freshly
        // constructed T.
        CreateContentsInstanceOfCheck<T>();

        bool success = saveDataList[typeof(T).FullName].Save();
        if (success == false)
        {
            Debug.LogError(typeof(T) + " is not saved.");
        }
        return success;
    }
    /// <summary>
    /// Static shortcut that forwards to the singleton's instance.
    /// </summary>
    public static bool Save<T>() where T : ISaveData, new()
    {
        return instance.SaveToBinary<T>();
    }

    // セーブデータの読み込み
	public bool LoadFromBinary<T>() where T : ISaveData, new()
    {
        CreateContentsInstanceOfCheck<T>();

        bool success = saveDataList[typeof(T).FullName].Load();
        if (success == false)
        {
            Debug.LogError(typeof(T) + " is not loaded.");
        }
        return success;
    }
    public static bool Load<T>() where T : ISaveData, new()
    {
        return instance.LoadFromBinary<T>();
    }

    public T GetContentsInstanceFromList<T>() where T : ISaveData, new()
    {
        CreateContentsInstanceOfCheck<T>();
        // The entry under T's name was added as a new T, so this returns the same object that
        // Load<T> fills and Save<T> writes.
        return (T)saveDataList[typeof(T).FullName];
    }
    public static T GetContentsInstance<T>() where T : ISaveData, new()
    {
        return instance.GetContentsInstanceFromList<T>();
    }

    private void CreateContentsInstanceOfCheck<T>() where T : ISaveData, new()
    {
        if (!saveDataList.ContainsKey(typeof(T).FullName))
	    {
	        saveDataList.Add(typeof(T).FullName, new T());
	    }
    }
}
