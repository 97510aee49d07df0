using UnityEngine;

/// <summary>
/// Each method plays its source with Play, so calling one again restarts that clip instead of
/// layering it.
/// </summary>
public class audioManager : MonoBehaviour
{
	public AudioSource clickObj, moveObj, mergeObj, startObj;
	// Use this for initialization
	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{

	}

	public void playClick()
	{
		clickObj.Play();
	}

	public void playMove()
	{
		moveObj.Play();
	}

	public void playMerge()
	{
		mergeObj.Play();
	}

	public void playStart()
	{
		startObj.Play();
	}
}
