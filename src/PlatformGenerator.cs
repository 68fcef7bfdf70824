/*
 * Reuses shelves from four prefab pools, moving them upward to fill the space above the camera.
 * Awake tops each pool up to 15 instances parked below the origin. Start runs GeneratePlatforms
 * once, and that method is public for later calls. Each call continues from the highest placed
 * shelf, stacking shelves 300 units apart at random x within half the scaled screen width until
 * one reaches camera y plus 2732.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlatformGenerator : MonoBehaviour 
{
	public List<GameObject> shelf1Pool;
	public List<GameObject> shelf2Pool;
	public List<GameObject> shelf3Pool;
	public List<GameObject> shelf4Pool;

	public GameObject shelf1Prefab;
	public GameObject shelf2Prefab;
	public GameObject shelf3Prefab;
	public GameObject shelf4Prefab;
	
	private List<GameObject> allShelves;
	
	private GameObject topShelf;
	
	private readonly float shelfStep = 300f;
	private int shelvesPlaced;
	
	private void Awake()
	{
		GeneratePools();
	}

	// Use this for initialization
	void Start () 
	{
	    GeneratePlatforms();
	}
	
	private void GeneratePools()
	{
		int poolCapacity = 15;
		
		if(allShelves == null)
		{
			allShelves = new List<GameObject>();
		}
		
		// Counting from the current size keeps shelves already listed and adds only the shortfall
		// up to 15.
		for(int i=shelf1Pool.Count; i< poolCapacity; i++)
		{
			GameObject shelf = (GameObject)Instantiate(shelf1Prefab);
            shelf.transform.localPosition = new Vector3(0, -1000, 0);
			shelf1Pool.Add(shelf);
			allShelves.Add(shelf);
		}
		
		for(int i=shelf2Pool.Count; i< poolCapacity; i++)
		{
			GameObject shelf = (GameObject)Instantiate(shelf2Prefab);
            shelf.transform.localPosition = new Vector3(0, -1200, 0);
			shelf2Pool.Add(shelf);
			allShelves.Add(shelf);
		}
		
		for(int i=shelf3Pool.Count; i< poolCapacity; i++)
		{
			GameObject shelf = (GameObject)Instantiate(shelf3Prefab);
            shelf.transform.localPosition = new Vector3(0, -1400, 0);
			shelf3Pool.Add(shelf);
			allShelves.Add(shelf);
		}
		
		for(int i=shelf4Pool.Count; i< poolCapacity; i++)
		{
			GameObject shelf = (GameObject)Instantiate(shelf4Prefab);
            shelf.transform.localPosition = new Vector3(0, -1600, 0);
			shelf4Pool.Add(shelf);
			allShelves.Add(shelf);
		}
	}
	
	public void GeneratePlatforms()
	{
		float cameraViewHeight = 2732f;
		float topShelfY = GetTopShelfY();
		float halfWidth = Screen.width * Utilities.GetScreenScale() / 2f;
		
		// Takes the pools in turn and each pool's shelves in rotation, so the shelf that comes back on
		// top is the one placed longest ago, far below the camera.
		List<GameObject>[] pools = { shelf1Pool, shelf2Pool, shelf3Pool, shelf4Pool };
		// On the first call with the camera at y 0, shelves go to 100, 400 … 2800, ten in all,
		// because 2500 is still below 2732.
		while(topShelfY < Camera.main.transform.localPosition.y + cameraViewHeight)
		{
			List<GameObject> pool = pools[shelvesPlaced % pools.Length];
			// With 15 shelves per pool, a shelf is reused after 60 placements. Every pool must be
			// non-empty.
			topShelf = pool[(shelvesPlaced / pools.Length) % pool.Count];
			topShelfY += shelfStep;
			topShelf.transform.localPosition = new Vector3(Random.Range(-halfWidth, halfWidth), topShelfY, 0);
			shelvesPlaced++;
		}
	}
	
	private float GetTopShelfY()
	{
		if(topShelf == null)
		{
			return -200;
		}

		return topShelf.transform.localPosition.y;
	}
}
