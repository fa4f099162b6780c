/*
 * Component holding one public integer, with no behaviour of its own.
 */
using UnityEngine;

public class StoreInt : MonoBehaviour {
	public int SomeInt;
}
