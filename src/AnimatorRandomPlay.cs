/*
 * Fires the animator trigger StateName once per random wait drawn between MinTime and MaxTime,
 * then draws a fresh wait.
 */
using UnityEngine;

public class AnimatorRandomPlay : MonoBehaviour 
{
	public float MinTime;
	public float MaxTime = 10.0f;

    public Animator AnimatorComponent;
    public string StateName = "BaseState";

    float _time;
    float _curWaitTime;

	void Awake()
	{
		_curWaitTime = Random.Range(MinTime, MaxTime);
	}

	void Update ()
	{
		_time += Time.deltaTime;

		// The comparison is strict, so the trigger fires on the first frame the elapsed time
		// exceeds the wait.
		if(_curWaitTime < _time )
		{
			Play();	
		}
	}
	
	void Play()
	{
		// Resetting to zero drops any time that ran past the wait.
		_time = 0.0f;
		// play method
        AnimatorComponent.SetTrigger(StateName);
   
		_curWaitTime = Random.Range(MinTime, MaxTime);
	}
}
