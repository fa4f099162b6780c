/*
 * Holds AI tuning values as a ScriptableObject asset created from the Tools menu, with default
 * scoring weights and prediction settings.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "AiConfig", menuName = "Tools/ScriptableObjects/AiConfig", order = 1)]
public class AiConfig: ScriptableObject
{
    public int  ScoreForSelfRecipeItem = 2;
    public int  ScoreForOpponentRecipeItem = 1;
    public bool SqtrtMultiplayer = true;
    
    public bool UsePrediction;
    public float PredictionKoef = 0.6f;
}
