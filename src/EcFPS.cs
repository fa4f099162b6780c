using UnityEngine;

/// <summary>
/// A frame-rate counter for testers: while Activated, its label shows the frames per second.
/// </summary>
public class EcFPS : MonoBehaviour
{
    public static bool Activated;
    public UILabel Label;
    private float _time;
    private int _frames;

    void Update()
    {
        if (!Activated || Label == null) return;
        _time += Time.unscaledDeltaTime;
        _frames++;
        if (_time < 1f) return;
        Label.text = Mathf.RoundToInt(_frames / _time) + " FPS";
        _time = 0;
        _frames = 0;
    }
}
