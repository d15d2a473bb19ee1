/*
 * Opens every assigned door animator on any frame in which some moving or transitioning agent is
 * near the door node along its own path. Inside measures that nearness as path distance, not
 * straight-line distance. A state change also plays the open or close sound.
 */
using System.Collections.Generic;
using UnityEngine;

public class Doors : MonoBehaviour {

    public string pointTag = "Doors";
    public Animator anim;
    public Animator[] anims;
    public RoadLink link;
    public int node;

    //дополнительное расстояние через нужные узлы для того, чтобы старт агента не на самой двери считался наезжанием на дверь
    public int extIn = 3;
    public int extOut = 2;

    public float inDist = 6;
    public float outDist = 3;

    bool isOpen = false;

    public bool playSoundOnce = false;
    private bool alreadyPlayed = false;

    public AudioFile openDoorSound;
    public AudioFile closeDooreSound;

    void Start() {
        if(link != null) {
            // The door node comes from the link's first goal tagged pointTag. Without a link, the
            // inspector value of node is kept.
            node = link.FirstWithTag(this.pointTag).realNode;
        }
    }

    void PlaySound(bool open) {
        // With playSoundOnce set, the method returns here once a sound has played, so isOpen also
        // stops following the door state.
        if(playSoundOnce && alreadyPlayed)
            return;

        if(open != isOpen) {
            //reacting only on a change 
            isOpen = open;
            if(!playSoundOnce || !alreadyPlayed) {
                if(isOpen) {
                    SamplePlayer.Instance.PlaySample(openDoorSound);
                }
                else {
                    SamplePlayer.Instance.PlaySample(closeDooreSound);
                }
            }

            alreadyPlayed = true;
        }
    }

    void Update() {
        List<Agent> list = AgentService.instance.GetList();
        bool open = false;
        foreach(Agent a in list) {
            // An agent that is neither moving nor in a transition never holds a door open.
            if(!a.move.Moving && !a.InTransition) {
                continue;
            }

            if(!Inside(a)) {
                continue;
            }
            open = true;
            break;
        }

        if(anim != null) {
            anim.SetBool(AnimHash.openedParam, open);
        }

        if(anims != null) {
            for(int x = 0; x < anims.Length; x++) {
                anims[x].SetBool(AnimHash.openedParam, open);
            }
        }

        PlaySound(open);
    }

    

    /// <summary>
    /// The door node must sit in the path within a window around pass.cur. With dif = i - cur and
    /// the defaults extIn 3 and extOut 2, dif must be in -3..1.
    /// </summary>
    bool Inside(Agent a)
    {
        int position = a.pass.cur;
        List<int> path = a.pass.path;
        if(path == null) {
            return false;
        }

        for(int i = 0; i < path.Count; i++) {
            if(path[i] != node) {
                continue;
            }

            int dif = i - position;
            if(dif < -this.extOut-1 || dif > this.extIn-2) {
                continue;
            }

            // Door ahead: the agent's distance to its next node is added to the path segments from
            // path[cur-1] up to the door. When i is cur-1, no segments are added.
            if(dif + 1 >= 0) {
                float distance = Vector3.Distance(a.transform.position, Road.instance[a.pass.next]);
                for(int j = position - 1; j < i; j++) {
                    distance += Vector3.Distance(Road.instance[path[j]], Road.instance[path[j+1]]);
                }
                return distance <= inDist;
            }
            else {
                // Door behind: the agent's distance back to its previous node is added to the
                // segments from path[cur-2] down to the door, then compared with outDist.
                float distance = Vector3.Distance(a.transform.position, Road.instance[a.pass.previous]);
                for(int j = position-2; j > i; j--) {
                    distance += Vector3.Distance(Road.instance[path[j]], Road.instance[path[j-1]]);
                }
                return distance <= outDist;
            }
        }
        return false;
    }
}
