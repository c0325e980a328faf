/*
 * Declares one dialogue line record and DialogueBases, which holds the list under simple_dialogue.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class DialogueBase
{
    public int id;
    public string icon; //角色图片
    public string des; //对话文字
    public bool isself;
}

[Serializable]
public class DialogueBases
{
    public List<DialogueBase> simple_dialogue;
}
