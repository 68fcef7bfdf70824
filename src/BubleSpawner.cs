/*
 * Spawns a decorative bubble from this object's position at random intervals. Each bubble is a
 * random prefab with a random horizontal offset, launch velocity, size and transparency.
 */
using UnityEngine;
using System.Collections.Generic;

public class BubleSpawner : MonoBehaviour 
{

    public List<GameObject> bubelList;

    float elapsedTimeGenerate = 0;
    /// <summary>
    /// Seconds until the next spawn. It starts at 1 and is redrawn after each spawn.
    /// </summary>
    float oldTimeGenerate = 1;
    // Use this for initialization
	void Start () 
	{

	}
	
	// Update is called once per frame
	void Update () 
	{
        GenerateBuble();
	}

    void GenerateBuble()
    {
        elapsedTimeGenerate +=Time.deltaTime;
        if (elapsedTimeGenerate >= oldTimeGenerate)
        {
            elapsedTimeGenerate = 0;
            // Integer Random.Range excludes the maximum, so the next gap is 1, 2 or 3 seconds.
            oldTimeGenerate = Random.Range(1, 4);
            var positionBuble = gameObject.transform.position;
            positionBuble.x = Random.Range(-350, 350);
            var rotation = new Quaternion(0, 0, 0, Random.Range(0f, 1f));
            // The integer index stops one short of Count, so any list entry can be picked. An
            // empty list throws here.
            var go = (GameObject)Instantiate(bubelList[Random.Range(0, bubelList.Count)], positionBuble, rotation);
            go.rigidbody2D.velocity = new Vector2(Random.Range(-500, 500), Random.Range(100, 10000));
            var scale = Random.Range(0.1f, 0.5f);
            go.transform.localScale = new Vector3(scale, scale, 1);
            go.GetComponent<SpriteRenderer>().color = new Vector4(1, 1, 1, Random.Range(0.1f, 0.5f));
        }
    }
}
