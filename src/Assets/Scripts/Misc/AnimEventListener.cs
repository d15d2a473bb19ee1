/*
 * Passes an animation event that calls Complite on to the onComplite delegate.
 */
using UnityEngine;

public class AnimEventListener : MonoBehaviour 
{
    public System.Action onComplite = () => { };

    public void Complite()
    {
        onComplite();
    }
}
