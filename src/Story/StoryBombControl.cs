using UnityEngine;

/// <summary>
/// The missile story: the launch, the flight (the view pulls back), the blast (the view closes in).
/// </summary>
public class StoryBombControl : StoryControl
{
    private static StoryBombControl _instance;
    private int _time;

    public static StoryBombControl GetInstance()
    {
        return _instance;
    }

    void Awake()
    {
        _instance = this;
    }

    public void init(GameObject camera)
    {
        _camera = camera;
    }

    public void fasheHeDan(int time)
    {
        _time = time;
        StartCoroutine(cutscene(2f, null, new Unit.CallBack(this.handOnAtTime)));
    }

    public void scaleSmall()
    {
        _camera.transform.position = _camera.transform.position - _camera.transform.forward * 20f;
        StartCoroutine(cutscene(2f, null, new Unit.CallBack(this.handOnAtTime)));
    }

    public void scaleBig()
    {
        _camera.transform.position = _camera.transform.position + _camera.transform.forward * 20f;
        StartCoroutine(cutscene(2f, null, new Unit.CallBack(this.handOnAfterBlast)));
    }

    private void handOnAtTime()
    {
        handOn(_time);
    }

    /// <summary>
    /// The blast hands the story on at time 4, as BattleControl's own fallback does.
    /// </summary>
    private void handOnAfterBlast()
    {
        handOn(4);
    }

    public static void destory()
    {
        if (_instance != null)
        {
            Destroy(_instance);
        }
        _instance = null;
    }
}
