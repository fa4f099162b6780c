// Stand-in for Unity UI (UnityEngine.UI): src imports the namespace and aliases Button (TestsController.cs) without calling its members.
namespace UnityEngine.UI
{
    /// <summary>A uGUI button: src only names the type (`using Button = UnityEngine.UI.Button;`).</summary>
    public class Button : MonoBehaviour { }
}
