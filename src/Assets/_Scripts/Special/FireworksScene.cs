/*
 * Once the game is completed, plays the fireworks sound and starts every fireworks particle
 * system.
 */
using UnityEngine;

public class FireworksScene : MonoBehaviour {

    public ParticleSystem[] fireworksPS;
    public AudioFile Fireworks;

    // Use this for initialization
    void Start () {
        GameCompletion.instance.CompletedListener += delegate
        {
            SamplePlayer.Instance.PlaySample(Fireworks);
            foreach (var _ps in fireworksPS)
            {
                _ps.Play();
            }
        };
    }
	
}
