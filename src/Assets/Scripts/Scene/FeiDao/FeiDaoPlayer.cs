/*
 * Drives a draggable UI player that carries a ring of up to six knives and reacts to collected
 * props and to hits. Knives are pooled: AddFeiDao reuses a deactivated knife from the queue or
 * instantiates one under the "Pos" child, and RemoveFeiDao deactivates the oldest and queues it
 * for reuse. Either way the remaining knives are re-spaced evenly around the player. Props change
 * Hp or Att, add a knife, or report currency through addProp. Hp and Att setters copy the value
 * into ReadDate.Instance and refresh a text label, and a hit that drops hp to zero or below hides
 * the player and invokes callBack.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace FeiDao
{

    public class FeiDaoPlayer : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        private int attack_count;

        public int Attack_count
        {
            get
            {
                return attack_count;
            }

            set
            {
                attack_count = value;
                UpAttack();               
            }
        }

        /// <summary>
        /// Active knives in ring order; list index decides each knife's angle slot, and index 0 is
        /// the first one removed.
        /// </summary>
        List<GameObject> feiDaos = new List<GameObject>();
        /// <summary>
        /// Deactivated knives waiting for reuse; they stay parented under "Pos", so dequeuing only
        /// needs SetActive(true).
        /// </summary>
        Queue<GameObject> feidao_que = new Queue<GameObject>();

        private Vector2 inSide;
        private Vector2 mySide;

        public GameObject feiDao_Prefab;
        public Canvas canvas;//重要：  GraphicRaycaster的Ignore Reversed Graphics一定要关闭选项，不然转动圆盘后触摸异常
        private float multiple;//屏幕缩放比例
        private Vector2 maxV2;

        private int hp;
        private int att;

        /// <summary>
        /// Every assignment, including += and -=, mirrors into ReadDate and refreshes the label;
        /// the value is not clamped, so it can go negative.
        /// </summary>
        public int Hp
        {
            get
            {
                return hp;
            }

            set
            {
                hp = value;
                ReadDate.Instance.player_feidao_fuben_hp = hp;
                UpdateHpMes();
            }
        }

        public int Att
        {
            get
            {
                return att;
            }

            set
            {
                att = value;
                ReadDate.Instance.player_feidao_fuben_att = att;
                UpdateAttMes();
            }
        }

        /// <summary>
        /// Looks the label up by path on every update, so children "Icon/Hp" and "Icon/Attack" must
        /// exist.
        /// </summary>
        private void UpdateHpMes()
        {
            transform.Find("Icon/Hp").GetComponent<Text>().text = hp.ToString();
        }
        private void UpdateAttMes()
        {
            transform.Find("Icon/Attack").GetComponent<Text>().text = att.ToString();
        }

        public CallBack callBack;
        public CallBack<int, int> addProp;//玩家得到道具的回调-积分变化

        // Start is called before the first frame update
        void Start()
        {

            inSide = transform.parent.GetComponent<RectTransform>().sizeDelta;
            mySide = transform.Find("Icon").GetComponent<RectTransform>().sizeDelta;
            maxV2 = canvas.GetComponent<CanvasScaler>().referenceResolution;
            // Ratio of actual screen width to the scaler's reference width, e.g. 1080 / 720 = 1.5.
            multiple = Screen.width * 1.0f / maxV2.x;
        }

        void MovePlayer()
        {
             Camera.main.WorldToScreenPoint(transform.position);
            print(Input.mousePosition);
        }

        /// <summary>
        /// 创建一串飞刀
        /// </summary>
        /// <param name="fRadius">F radius.</param>飞刀串距离玩家距离
        public void AddFeiDao(float fRadius,GameObject feidao)
        {
            // The ring holds at most six knives; further pickups are ignored.
            if (feiDaos.Count>=6)
            {
                return;
            }

            GameObject ob = null;

            if (feidao_que.Count<=0)
            {
                // The feidao argument is only used when the pool is empty; a pooled knife is
                // reused as is.
                ob= GameObject.Instantiate(feidao, transform.Find("Pos"));
            }
            else
            {
                ob = feidao_que.Dequeue();
            }

            ob.SetActive(true);
            feiDaos.Add(ob);           
            // Adding one knife re-spaces the whole ring at the given radius.
            UpdateFeiDaoPos(fRadius);

            ReadDate.Instance.player_feidao_count = feiDaos.Count;
        }

        public void RemoveFeiDao()
        {
            if (feiDaos.Count>0)
            {
                GameObject go = feiDaos[0];
                feiDaos.Remove(go);
                go.SetActive(false);
                // Uses radius 116, the same value the wheel prop passes to AddFeiDao, so the ring
                // keeps one size.
                UpdateFeiDaoPos(116);
                feidao_que.Enqueue(go);
                ReadDate.Instance.player_feidao_count = feiDaos.Count;
            }            
        }

        private void UpdateFeiDaoPos(float fRadius)
        {
            foreach (var item in feiDaos)
            {
                // Integer division; for counts 1 to 6 it is exact (360, 180, 120, 90, 72, 60),
                // e.g. 4 knives sit at 0, 90, 180, 270. An empty list never enters the loop, so
                // there is no division by zero.
                float angle = 360 / feiDaos.Count * feiDaos.IndexOf(item);
                item.transform.localPosition = GetPso(0, 0, fRadius, angle);
                // Rotating by -angle turns the knife clockwise to match GetPso, where angle 0 is
                // straight up.
                item.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, -angle));
            }
        }

        /// <summary>
        /// 创建均布的圆
        /// </summary>
        /// <returns>The circle.</returns>
        /// <param name="count"> 你需要创建的均布数量.</param>
        /// <param name="fRadius">F radius.</param>
        /// <param name="angle">Angle.</param>
        public List<GameObject> CreatCircle(int count, float fRadius, float angle)
        {
            List<GameObject> gos = new List<GameObject>();
            //创建
            for (int i = 0; i < count; ++i)
            {


                // Each object is created without a parent, so its local position is its world
                // position.
                GameObject go = new GameObject();
                float x = fRadius * Mathf.Sin((angle * i) * Mathf.Deg2Rad);
                float y = fRadius * Mathf.Cos((angle * i) * Mathf.Deg2Rad);

                go.transform.localPosition = new Vector3(x, y, 0);
                //角度的处理
                go.transform.localEulerAngles = new Vector3(0, 0, Mathf.Abs(angle * i - 360));
                gos.Add(go);

            }

            return gos;
        }

        /// <summary>
        /// 求坐标的
        /// </summary>
        /// <returns>The pso.</returns>
        /// <param name="x0">The x coordinate.</param>
        /// <param name="y0">The yx coordinate.</param>
        /// <param name="fRadius">F radius.</param>
        /// <param name="angle">Angle.</param>
        private Vector3 GetPso(float x0, float y0, float fRadius, float angle)
        {
            // Sin for x and cos for y put angle 0 on +y and make angles grow clockwise, e.g.
            // radius 116 at 90 gives (116, 0).
            float x = x0 + fRadius * Mathf.Sin(angle * Mathf.PI / 180);
            float y = y0 + fRadius * Mathf.Cos(angle * Mathf.PI / 180);
            return new Vector3(x, y, 0);
        }


        private void AddProp(GameObject prop)
        {
            FeiDaoProp pro = prop.GetComponent<Prop>().FeiDaoProp;
            // The clip is loaded through Resources on every pickup.
            AudioMgr.AudioMgr.Instance.PlayAudio(Resources.Load<AudioClip>("Mp3/shiqu"));

            switch (pro.propType)
            {

                case FeiDaoPropType.money:
                    if (addProp != null)
                    {
                        // Passes a fixed id and the prop's count to the listener; with no listener
                        // the pickup only plays its sound.
                        addProp(36, pro.count);//加钱
                    }
                    break;
                case FeiDaoPropType.jewel:
                    if (addProp != null)
                    {
                        addProp(58, pro.count);//加钻石
                    }
                    break;
                case FeiDaoPropType.whell:
                    AddFeiDao(116, feiDao_Prefab);//增加飞刀
                    break;
                case FeiDaoPropType.att:
                    Att += pro.count;//增加攻击
                    break;
                case FeiDaoPropType.hp:
                    Hp += pro.count;//增加生命
                    break;

            }
        }

        void UpAttack()
        {
            foreach (var item in feiDaos)
            {

            }
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            
        }

        public void OnDrag(PointerEventData eventData)
        {
            // Moves the player to the pointer's screen position, then clamps its local position to
            // its parent rect.
            transform.position = eventData.position;
            float rectWidth = transform.parent.GetComponent < RectTransform > ().rect.width;
            float rectHeight = transform.parent.GetComponent<RectTransform>().rect.height;
            // 如果超过屏幕宽
            var localPos = GetComponent<RectTransform>().localPosition;
            // Clamps to half the parent size around the parent's origin, e.g. a width of 720
            // limits x to -360..360.
            localPos.x = localPos.x > rectWidth / 2 ? rectWidth / 2 : localPos.x;
            localPos.y = localPos.y > rectHeight / 2 ? rectHeight / 2 : localPos.y;
            localPos.x = localPos.x < -rectWidth / 2 ? -rectWidth / 2 : localPos.x;
            localPos.y = localPos.y < -rectHeight / 2 ? -rectHeight / 2 : localPos.y;
            GetComponent<RectTransform>().localPosition = localPos;
        }

        public void OnEndDrag(PointerEventData eventData)
        {
           
        }

        public void OnTriggerProp(GameObject prop)
        {
            // The prop's effect is applied before the prop is deactivated.
            AddProp(prop);
            prop.SetActive(false);
        }
        /// <summary>
        /// 玩家被攻击
        /// </summary>
        /// <param name="damage">Damage.</param>
        public void Hit(int damage)
        {
            // The Hp setter updates ReadDate and the label first, then the hit also removes one
            // knife if any remain.
            Hp -= damage;
            RemoveFeiDao();
            // Checks the field the setter just wrote, so a hit that lands exactly on zero counts
            // as death.
            if (hp<=0)//玩家死亡
            {
                this.gameObject.SetActive(false);
                callBack.Invoke();//失败
            }
        }
    }
}
