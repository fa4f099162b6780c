/// <summary>
/// Стадии туториола
/// </summary>
public interface ITutorStage
{
	/// <summary>
	/// A stage is identified by the pair IdTutor and IdStage.
	/// </summary>
	void ActivateStage();
    int IdTutor { get; set; }
    int IdStage { get; set; }
}
