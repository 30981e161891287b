/*
 * Holds a unit's bar values and keeps the bar on its target. Most setters only store hp, energy,
 * flag, colour, technology and stars in properties that only this class can write. The name is the
 * exception and goes straight to the child Name label. LateUpdate then moves the bar to the target
 * after the target has moved that frame.
 */
using UnityEngine;

/// <summary>
/// A unit's bar: HP and energy, its name, flag, colour, technology and stars; it follows its
/// target.
/// </summary>
public class NodeHpBar : MonoBehaviour
{
    public enum Type
    {
        ui2d,
        ui3d,
    }

    public Type type;
    public Camera _fightCamera;
    public Transform _targetTransform;
    public long hp { get; private set; }
    public int mp { get; private set; }
    public int flag { get; private set; }
    public int color { get; private set; }
    public int techColor { get; private set; }
    public int techFloor { get; private set; }
    public int starNum { get; private set; }

    public void setHp(long percent)
    {
        hp = percent;
    }

    public void setMp(int energy)
    {
        mp = energy;
    }

    public void setName(string name)
    {
        // This needs a child named Name that carries a UILabel.
        transform.Find("Name").GetComponent<UILabel>().text = name;
    }

    public void setFlag(int flag)
    {
        this.flag = flag;
    }

    public void setColor(int color)
    {
        this.color = color;
    }

    public void setStarNum(int starNum)
    {
        this.starNum = starNum;
    }

    public void setTechnology(int color, int floor)
    {
        techColor = color;
        techFloor = floor;
    }

    void LateUpdate()
    {
        // With no target the bar stays where it was last placed.
        if (_targetTransform != null)
        {
            transform.position = _targetTransform.position;
        }
    }
}
