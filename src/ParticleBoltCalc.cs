/*
 * Editor one-shot: ticking RunNow turns this object to face away from GemTrans and sets the
 * particle start size to that distance divided by koef.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ParticleBoltCalc : MonoBehaviour
{
    public Transform GemTrans;
    public bool RunNow ;
    public ParticleSystem ps;
    public float koef = .45f;

    private void Run()
    {
        // Looks at the gem's position mirrored through this object, which points it directly away
        // from the gem.
        transform.LookAt(2 * transform.position - GemTrans.position);
        var dist = Mathf.Abs(Vector3.Distance(transform.position, GemTrans.position));
        // A distance of 0.9 with koef 0.45 gives a start size of 2.
        ps.startSize = dist / koef;
        Debug.Log("d " + dist);
    }


    void Update ()
    {
	    if (RunNow)
	    {
	        RunNow = false;
	        Run();
	    }
	}
}
