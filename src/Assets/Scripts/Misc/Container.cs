/*
 * Stores prefabs and a list of objects; GatherShell reads list to find its boxes.
 */
using UnityEngine;
using System.Collections.Generic;

public class Container : MonoBehaviour {

    public GameObject[] prefabs = new GameObject[0];
    public List<GameObject> list = new List<GameObject>();
}
