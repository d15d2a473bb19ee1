/*
 * Keeps the listed entities disabled until the attached DoSomething completes. While it works, the
 * water moves from waterFirstPos toward waterSecondPos at a rate that covers the whole distance in
 * doSome.duration seconds.
 */
using UnityEngine;

public class Moat : MonoBehaviour {


	public Entity[] entities;
	public GameObject water;

	DoSomething doSome;

	public Vector3 waterFirstPos;
	public Vector3 waterSecondPos;


	float speed;
	float waterPos;

	void Start () {
		doSome = GetComponent<DoSomething>();
		doSome.OnActionComplete += delegate{
			SetEnalbe(true);
		};
		SetEnalbe(false);

		speed = 1f / doSome.duration;
	}

	void SetEnalbe(bool value)
	{
		foreach (var e in entities)
		{
			e.SetEnalbe(value);
		}
	}

	void Update()
	{
		if (doSome.Working)
		{
			water.transform.position = Vector3.Lerp(waterFirstPos, waterSecondPos, waterPos);
			waterPos += speed * Time.deltaTime;

		}



	}



}
