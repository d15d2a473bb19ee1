/*
 * Pressing A or B jumps the attached Animator straight to the Open or Take state by name.
 */
using UnityEngine;

public class PlayAnim : MonoBehaviour
{
    private Animator anim;

    private void Awake()
    {
        anim = GetComponent<Animator>();
    }

    private void Update()
    {
        if(Input.GetKeyDown(KeyCode.A))
        {
            anim.Play("Open");
        }
        if (Input.GetKeyDown(KeyCode.B))
        {
            anim.Play("Take");
        }
    }
}
