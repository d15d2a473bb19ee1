/*
 * Shows a floating cloud above the last entry of a waiting list, giving the amount and icon of the
 * first resource still lacked. ManualUpdate decides when to show, refresh or hide it by comparing
 * the waiting count, resList and global stock. Show runs fade coroutines on the cloud material's
 * _TotalOpacity. Initialize must supply the lists before either method is used.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NeedResGui : MonoBehaviour {

    public GameObject needCloud;
    public TextMesh countText;
    public Sprite[] resSprite;
    public Sprite special;

    RoadLink roadLink;
    WaitingList waitingList;
    List<ResItem> resList;

    [HideInInspector] public bool showCloud = false;
    /// <summary>
    /// Waiting count captured at the last Show(true). A lower current count means the cloud sits
    /// over a stale position.
    /// </summary>
    int come = 0;

    ResItem showResItem;
    MeshRenderer cloudMesh;

    public void Initialize (RoadLink roadLink, WaitingList waitingList, List<ResItem> resList) {
        this.roadLink = roadLink;
        this.waitingList = waitingList;
        this.resList = resList;
        needCloud.SetActive (false);
        cloudMesh = needCloud.GetComponent<MeshRenderer> ();
    }

    /// <summary>
    /// Show(true) takes the first entry of resList.Lacked(), so at least one must exist. When the
    /// cloud is not yet visible, at least one waiting entry must exist too. Types inside resSprite
    /// use that sprite; other types take the _BG texture of the drop prefab's icon. An already
    /// visible cloud fades out and back in at the new spot.
    /// </summary>
    public void Show (bool show) {

        if (show) {
            var rl = resList.Lacked ();
            countText.text = rl [0].amount.ToString ();
            showResItem = rl [0];
            if (showResItem.type < resSprite.Length)
                cloudMesh.material.SetTexture ("_FG", resSprite [showResItem.type].texture);
            else {
                Texture tex = DropService.instance.prefabs [showResItem.type].icon.GetComponent<MeshRenderer> ().sharedMaterial.GetTexture ("_BG");
                cloudMesh.material.SetTexture ("_FG", tex);
            }
            come = waitingList.come;
            if (showCloud)
                StartCoroutine (ShowCloudTransperent (true));
            else {
                Vector3 pos = waitingList [waitingList.come - 1].transform.position;
                needCloud.transform.position = new Vector3 (pos.x, pos.y + 3, pos.z);
                StartCoroutine (ShowCloudTransperent (false));
            }
            showCloud = show;
        } else {
            showCloud = false;
            showResItem = null;
            StartCoroutine (HideCloudTransperent ());
        }
    }

    public void ManualUpdate () {
        // Shows the cloud when someone waits and resources are lacking, and hides it when the
        // resources are there or nobody waits.
        if (waitingList.come > 0) {
            if (!resList.Have () && !showCloud)
                Show (true);
            if (resList.Have () && showCloud)
                Show (false);
        } else if (waitingList.come == 0 && showCloud)
            Show (false);

        // While the cloud is shown, Show runs again to move it after the waiting count drops, or
        // to pick the next lacked item once global stock holds the one displayed.
        if (showCloud) {

            if (come > waitingList.come)
                Show (true);

            if (Res.instance.Have (showResItem) && !resList.Have ())
                Show (true);
        }

    }

    /// <summary>
    /// Each fade runs at speed 4 with scaled deltaTime, about 0.25 s, so it does not advance while
    /// timeScale is 0.
    /// </summary>
    IEnumerator ShowCloudTransperent (bool reshow) {

        float dir = 0f;
        float speed = 4f;

        if (reshow) {
            while (dir <= 1) {
                dir += Time.deltaTime * speed;
                cloudMesh.material.SetFloat ("_TotalOpacity", 1 - dir);
                yield return null;
            }
            cloudMesh.material.SetFloat ("_TotalOpacity", 0f);
        }

        // Nothing is shown if the waiting list emptied during the fade-out.
        if (waitingList.come >= 1) {
            Vector3 pos = waitingList [waitingList.come - 1].transform.position;
            needCloud.transform.position = new Vector3 (pos.x, pos.y + 3, pos.z);
            needCloud.SetActive (true);

            dir = 0f;
            while (dir <= 1) {
                dir += Time.deltaTime * speed;
                cloudMesh.material.SetFloat ("_TotalOpacity", dir);
                yield return null;
            }
            cloudMesh.material.SetFloat ("_TotalOpacity", 1f);
        }
    }

    IEnumerator HideCloudTransperent () {
        float dir = 0f;
        float speed = 4f;
        while (dir <= 1) {
            dir += Time.deltaTime * speed;
            cloudMesh.material.SetFloat ("_TotalOpacity", 1 - dir);
            yield return null;
        }
        cloudMesh.material.SetFloat ("_TotalOpacity", 0f);
        needCloud.SetActive (false);
    }
}
