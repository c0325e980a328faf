using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Dialogue
{
    /// <summary>
    /// 对话：一句一句显示，点击显示下一句，结束后回调
    /// </summary>
    public class DialogueMgr : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake; the last DialogueMgr to wake wins.
        /// </summary>
        public static DialogueMgr Instance;

        private List<DialogueBase> dialogueBases = new List<DialogueBase>();

        private int index;

        private CallBack end;

        private void Awake()
        {
            Instance = this;
            transform.Find("Panel").gameObject.AddComponent<MyButton>().onClick.AddListener(OnClickNext);
            transform.Find("Panel").gameObject.SetActive(false);
        }

        /// <summary>
        /// ids is a comma-separated list of integer keys, so "3,4" gives two lines; a part that is
        /// not a number throws FormatException from int.Parse.
        /// </summary>
        public void Show(string ids, CallBack end)
        {
            this.end = end;
            index = 0;
            dialogueBases.Clear();
            foreach (var id in ids.Split(','))
            {
                dialogueBases.Add(ReadDate.Instance.DialogueBases[int.Parse(id)]);
            }
            transform.Find("Panel").gameObject.SetActive(true);
            UpdateMes();
        }

        void OnClickNext()
        {
            index++;
            if (index < dialogueBases.Count)
            {
                UpdateMes();
                return;
            }
            transform.Find("Panel").gameObject.SetActive(false);
            end?.Invoke();
        }

        void UpdateMes()
        {
            DialogueBase dialogueBase = dialogueBases[index];
            //isself 自己在左边，对方在右边
            Transform self = transform.Find("Panel/Left");
            Transform other = transform.Find("Panel/Right");
            // Only the speaker's side is active: isself uses Left, otherwise Right.
            self.gameObject.SetActive(dialogueBase.isself);
            other.gameObject.SetActive(!dialogueBase.isself);
            Transform side = dialogueBase.isself ? self : other;
            side.Find("Icon").GetComponent<Image>().sprite = Resources.Load<Sprite>("Images/Dialogue/" + dialogueBase.icon);
            side.Find("Text").GetComponent<Text>().text = dialogueBase.des;
        }
    }
}
