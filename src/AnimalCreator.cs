/*
 * Singleton that moves the Ejikl and Svin transforms along x to match the board's corner gems.
 * Their y and z are left as they are.
 */
using UnityEngine;
using Assets.Scripts.Match3;

public class AnimalCreator : MonoBehaviour 
{

	public Transform Ejikl;
	public Transform Svin;

	static AnimalCreator _sInstance;

	public static AnimalCreator Instance
	{
		get { return _sInstance;}
	}

	void Awake ()
	{
		// Outside play mode the component neither registers itself nor destroys anything.
		if(!Application.isPlaying)
		{
			return;
		}

		// The first live instance wins, and any later one removes its whole game object.
		if (_sInstance == null)
		{
			_sInstance = this;
			_sInstance.Init();
		}
		else
		{
			Debug.LogWarning("SINGLTONE DESTROY - some times this problem");
			Destroy(gameObject);
		}
	}

	void Init()
	{
	}

	/// <summary>
	/// Both gems are fetched from BoardVisualController. On an 8 by 9 board, the second gem is
	/// looked up at {7, 8}.
	/// </summary>
	public void RepositionAnimals(Tile[,] board)
	{
		//upper left - Ejik
		GemMono left = BoardVisualController.Instance.GetGemByCoords(new int[2] {0, 0});
		//lower right - Svin
		GemMono right = BoardVisualController.Instance.GetGemByCoords(new int[2] { board.GetLength(0) - 1, board.GetLength(1) - 1 });

		Ejikl.position = new Vector3(left.transform.position.x, Ejikl.position.y, Ejikl.position.z);
		Svin.position = new Vector3(right.transform.position.x, Svin.position.y, Svin.position.z);
	}
}
