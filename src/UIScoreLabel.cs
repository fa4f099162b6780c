/*
 * Counts the score label toward the latest ChangeScore value with SmoothStep easing, restarting
 * the timer on each event.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class UIScoreLabel : MonoBehaviour
{
    public UILabel ScoreLabel;
    int _curScore;
    int _curRealScore;
    public float TimeToReach = 1;
    float _curTime;


    void Awake()
    {
        Messenger.AddListener<ObscuredInt>(GameEvents.ChangeScore.ToString(), SetNewScore);
        // The target is set to 0, which equals the starting shown score, so Update leaves the
        // label text untouched until a nonzero score arrives.
        SetNewScore(0);
    }
    
    private void OnDestroy()
    {
        Messenger.RemoveListener<ObscuredInt>(GameEvents.ChangeScore.ToString(), SetNewScore);
    }

    void SetNewScore(ObscuredInt newScore)
    {
        Debug.Log("new s " + newScore);
        _curRealScore = newScore;
        _curTime = 0;
    }

    void Update()
    {
        if(_curScore == _curRealScore)
            return;
        _curTime += Time.deltaTime;
        // Each frame eases from the value already reached; once elapsed time / TimeToReach reaches
        // 1 the shown value equals the target and updates stop.
        _curScore = (int)Mathf.SmoothStep(_curScore, _curRealScore, _curTime / TimeToReach);
        ScoreLabel.text = _curScore.ToString();
    }
}
