/*
 * A collectible coin tied to the current level's location: it hides itself if the profile already
 * lists that location, and on click reports the location to AchieveListener, then vanishes while
 * its particles play.
 */
using UnityEngine;

public class AchieveCoin : MonoBehaviour
{
    private LevelsOrder.Location location;

    public ParticleSystem ps;

    void Start()
    {
        location = LevelsOrder.GetLocationByLevel(SceneSetup.instance.level);

        foreach (LevelsOrder.Location item in Persistent.activeProfile.achieve.findingCoint)
        {
            if (item == location)
            {
                gameObject.SetActive(false);
            }
        }
    }

    public void OnMouseDown()
    {
        AchieveListener.instance.AddCoin(location);
        GetComponent<Collider>().enabled = false;
        GetComponent<MeshRenderer>().enabled = false;
        ps.Play();
        // The object is only destroyed after 5 seconds so the particle effect can finish;
        // disabling the collider first stops a second click.
        Destroy(gameObject, 5f);
    }
}
