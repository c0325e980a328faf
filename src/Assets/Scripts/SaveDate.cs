/*
 * Saves and loads the player's progress as one file. PlayerBase is turned into JSON, encoded as
 * UTF-16 bytes, and written with BinaryFormatter as a single byte array. Loading reverses those
 * steps through a binder that accepts only byte arrays. It then rebuilds the card, dungeon and
 * counterpart lists against the ReadDate tables before handing the result to
 * PlayerBase.Instance.SetInstance. fileName must be set before either call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using UnityEngine;

public class SaveDate 
{
    /// <summary>
    /// Appended directly to the folder path with no separator, so it must begin with one, for
    /// example "/save.dat".
    /// </summary>
    public string fileName;//存储文件命   
    private string filePath = "";//文件的保存路径

    /// <summary>
    /// The single shared instance, created by the static initializer.
    /// </summary>
    private static SaveDate instence = new SaveDate();

    public static SaveDate Instence
    {
        get
        {
            return instence;
        }
    }
    /// <summary>
    /// Windows players and the Windows editor save under streamingAssetsPath. Every other platform
    /// saves under persistentDataPath. The folder is created when neither the file nor the folder
    /// exists.
    /// </summary>
    void Init()
    {     

        //不同平台下的保存路径     
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            filePath = Application.persistentDataPath;
        }
        else if (Application.platform == RuntimePlatform.WindowsPlayer)
        {
           filePath = Application.streamingAssetsPath;
        }
        else if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            filePath = Application.streamingAssetsPath;
        }
        else
        {
            filePath = Application.persistentDataPath;
        }

        if (File.Exists(filePath + fileName) == false)
        {
            if (!Directory.Exists(filePath))
            {
                Directory.CreateDirectory(filePath);
                Debug.Log("创建文件夹：" + filePath);
                Debug.Log("创建文件夹：" + filePath);
            }
        }
        
    }
    //2.存储玩家数据的方法
    public void SavePlayerDate(PlayerBase playerBase) 
    {
        Init();
        if (filePath == "")
        {
            Debug.Log("存档失败:无设备");
            return;
        }
        string jsonStr = JsonUtility.ToJson(playerBase);
        //存为字节        
        
        byte[] listDateBuffer = Encoding.Unicode.GetBytes(jsonStr);
        // FileMode.Create overwrites any earlier save completely rather than appending to it.
        FileStream fileStream = new FileStream(filePath + fileName, FileMode.Create, FileAccess.Write);
        BinaryFormatter bf = new BinaryFormatter();
        //序列化
        bf.Serialize(fileStream, listDateBuffer);
        fileStream.Close();

    }
    //3.读取玩家数据方法
    public void LoadDate() 
    {
        Init();
        //如果本地没有记录 读取默认数据        
        if (filePath == "")
        {
            Debug.Log("读取失败:无设备");
        }
        // A first run with no file writes a default PlayerBase, so the read below always finds a
        // file.
        if (!File.Exists(filePath + fileName))
        {
            SavePlayerDate(new PlayerBase());
        }
        string jsonStr = string.Empty;
        using FileStream fileStream = new FileStream(filePath + fileName, FileMode.Open, FileAccess.Read);
        BinaryFormatter bf = new BinaryFormatter();
        // The binder admits only the byte[] type, so a stream naming any other type ends in a
        // SerializationException.
        bf.Binder = new ByteArrayBinder();
        //反序列化
        byte[] buffer = (byte[])bf.Deserialize(fileStream);
        //将数据 解码给json         
        jsonStr = Encoding.Unicode.GetString(buffer);
        // Decoding uses the same Encoding.Unicode as saving. An empty string skips the rebuild and
        // leaves PlayerBase.Instance unchanged.
        if (jsonStr.Length > 0)
        {
           PlayerBase basePlayerBase = JsonUtility.FromJson<PlayerBase>(jsonStr);
            //转换列表
            List<CardBase> cardBases = new List<CardBase>();
            foreach (var savedCard in basePlayerBase.cardBases)
            {
                // Each saved card is rebuilt from its table row, and only level, timer and money
                // come from the save. This assumes the table is ordered by id from 1, so id 3
                // reads index 2.
                CardBase cardBase = new CardBase(ReadDate.Instance.CardBases.simple_card[savedCard.id - 1]);
                cardBase.level = savedCard.level;
                cardBase.timer = savedCard.timer;
                cardBase.money = savedCard.money;
                cardBases.Add(cardBase);
            }
            basePlayerBase.cardBases = cardBases;

            foreach (var dungeonBase in basePlayerBase.dungeonBases)
            {
                // Dungeon names and descriptions always come from the table, not from the save,
                // and are found the same way, at id minus 1.
                DungeonBase tableDungeon = ReadDate.Instance.DungeonBases.simple_dungeon[dungeonBase.id - 1];
                dungeonBase.name = tableDungeon.name;
                dungeonBase.des = tableDungeon.des;
            }

            foreach (var counterpartBase in basePlayerBase.counterpartBases)
            {
                // Counterpart names and images come from the table by the same id-minus-1 rule.
                // Other saved fields, such as the unlock level, keep their saved values.
                CounterpartBase tableCounterpart = ReadDate.Instance.CounterpartBases.simple_counterpart[counterpartBase.id - 1];
                counterpartBase.name = tableCounterpart.name;
                counterpartBase.image = tableCounterpart.image;
            }

            PlayerBase.Instance.SetInstance(basePlayerBase);

        }

        fileStream.Close();

        // Buffs on every card are cleared after each load, so saved buffs never carry into a
        // session.
        foreach (var item in PlayerBase.Instance.cardBases)
        {
            item.buffBases.Clear();
        }

    }

    //只允许读取字节数组
    private sealed class ByteArrayBinder : SerializationBinder
    {
        /// <summary>
        /// Matches on the full type name of byte[]. Any other name throws instead of returning a
        /// type.
        /// </summary>
        public override Type BindToType(string assemblyName, string typeName)
        {
            if (typeName == typeof(byte[]).FullName)
            {
                return typeof(byte[]);
            }
            throw new SerializationException("Unexpected type: " + typeName);
        }
    }
   
}
