/*
 * Two plain data holders whose constructors copy each argument into a public field: one for a
 * monster's sprite and integer stats, and one for a prop's count, sprite, timing values, first
 * flag and type.
 */
using UnityEngine;

public class FeiDaoMonster
{
    public Sprite sprite;
    public int att;

    public int hp;
    public int speed;
    public int hitspeed;

    public FeiDaoMonster(Sprite sprite, int att, int hp, int speed, int hitspeed)
    {
        this.sprite = sprite;
        this.att = att;
        this.hp = hp;
        this.speed = speed;
        this.hitspeed = hitspeed;
    }
}

public class FeiDaoProp
{
    public int count;
    public Sprite sprite;
    public int appear_time;
    public int interval_time;
    public bool isFirst;
    /// <summary>
    /// The constructor does not set this, so it starts at zero.
    /// </summary>
    public float timer;
    public FeiDaoPropType propType;

    public FeiDaoProp(int count, Sprite sprite, int appear_time, int interval_time, bool isFirst, FeiDaoPropType propType)
    {
        this.count = count;
        this.sprite = sprite;
        this.appear_time = appear_time;
        this.interval_time = interval_time;
        this.isFirst = isFirst;
        this.propType = propType;
    }
}
