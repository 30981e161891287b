using UnityEngine;

/// <summary>
/// A battle number: it shows its text over its target, rises, and goes back to the UI pool after
/// its time.
/// </summary>
public class NodeFightDamageNum : MonoBehaviour
{
    public enum TextType
    {
        Normal,
        Buff,
    }

    public string _text;
    public TextType _type;
    public Camera _fightCamera;
    public Transform _targetTransform;
    public float showTime = 1f;
    public float riseSpeed = 2f;
    private float time;

    public void restart()
    {
        time = 0f;
        gameObject.SetActive(true);
        transform.Find("Label").GetComponent<UILabel>().text = _text;
        if (_targetTransform != null)
        {
            transform.position = _targetTransform.position;
        }
    }

    void Update()
    {
        time += Time.deltaTime;
        // A number over no target, such as BattleControl's total, stays where it was put and only
        // hides after its time: its holder hands it back to the pool.
        if (_targetTransform == null)
        {
            if (time >= showTime)
            {
                gameObject.SetActive(false);
            }
            return;
        }
        transform.position = transform.position + Vector3.up * riseSpeed * Time.deltaTime;
        if (time >= showTime && Battle.UIPool.getInstance() != null)
        {
            Battle.UIPool.getInstance().destoryBattleNumber(transform);
        }
    }
}
