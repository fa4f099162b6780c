/*
 * A MonoBehaviour component that declares no fields or methods.
 */
using SelriRex;
using UnityEngine;

public class FbControllerTests : MonoBehaviour {

}
