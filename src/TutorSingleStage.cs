/// <summary>
/// A stage hook that listens for TutorStageActivate broadcasts, which TutorBase.ActivateStage sends
/// with the tutor id and stage. It calls the virtual ActivateStage, empty here, only when both
/// values equal its Tutor and Stage fields, which the IdTutor and IdStage properties wrap.
/// </summary>
public class TutorSingleStage : UnityEngine.MonoBehaviour, ITutorStage
{
    public int Tutor = 1;
	
    public int Stage = 1;

    void Awake()
    {
        Messenger.AddListener<int,int>(GameEvents.TutorStageActivate.ToString(), CheckActivate);
    }
    
    void OnDestroy()
    {
        Messenger.RemoveListener<int, int>(GameEvents.TutorStageActivate.ToString(), CheckActivate);
    }

    private void CheckActivate(int tid, int sid)
    {
        if (tid == IdTutor && sid == IdStage)
        {
            ActivateStage();
        }
    }

    public virtual void ActivateStage()
    {
        
    }

    public int IdTutor
    {
        get { return Tutor; }
        set { Tutor = value; }
    }

    public int IdStage
    {
        get { return Stage; }
        set { Stage = value; }
    }
}
