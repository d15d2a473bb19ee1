/*
 * Base for entity sound players. It forwards the entity's mouse events into overridable delegates
 * and scales volume by how close the mouse ray passes to a sound source. It also plays an info
 * sound once the mouse rests on the object. Subclasses supply the camera-distance, info-sound and
 * pitch logic.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class SoundPlayerEntity : SoundPlayer
{
    [HideInInspector]
    public bool mouseOnObject;
    [HideInInspector]
    public Entity entity;

    public System.Action ActionMouseEnter = () => { }, 
                         ActionMouseExit = () => { }, 
                         ActionMouseDown = () => { };

    public const float MinSoundDelta = 0.15f;

    public abstract void FindCameraDistance();
    public abstract void PlayInfoSound();
    public abstract void AudioSourcePitch();

    public virtual void Awake()
    {
        entity = GetComponent<Entity>();

        if (entity != null)
        {
            // Delegates are immutable, so these lines add the handlers the fields hold at Awake.
            // Anything assigned to ActionMouse* afterwards is not reached through the entity, so
            // subclasses must set them before base.Awake runs.
            entity.actionOnMouseDown += ActionMouseDown;
            entity.actionOnMouseEnter += ActionMouseEnter;
            entity.actionOnMouseExit += ActionMouseExit;
        }
    }

    public float GetCameraDistance(Vector3 soundSourcePos)
    {
        return Vector3.Distance(soundSourcePos, Camera.main.transform.position);
    }

    public float VolumeLerp(Vector3 soundSourcePos, float cameraDistance, float soundDistance)
    {
        // The point on the mouse ray at cameraDistance minus the near clip distance stands in for
        // the cursor's position near the source.
        Vector3 firstPointRayCast = Gui.mouseRay.origin + Gui.mouseRay.direction * (cameraDistance - Camera.main.nearClipPlane);

        soundDistance *= 2f;

        if(FindDistanceClamp(soundSourcePos, firstPointRayCast, soundDistance))
        {
            // Volume is full within a third of the doubled distance and falls to the minimum at
            // the doubled distance. For example, soundDistance 3 becomes 6, so a point 2 away
            // gives 1 and a point 4 away gives 0.5.
            return Mathf.Clamp(Mathf.InverseLerp(soundDistance, soundDistance / 3, Vector3.Distance(firstPointRayCast, soundSourcePos)), MinSoundDelta, 1f);
        }
        return MinSoundDelta;
    }

    public float VolumeLerp(Vector3 soundSourcePos, float cameraDistance, float soundDistance, float MinVolume)
    {
        Vector3 firstPointRayCast = Gui.mouseRay.origin + Gui.mouseRay.direction * (cameraDistance - Camera.main.nearClipPlane);

        soundDistance *= 2f;

        if (FindDistanceClamp(soundSourcePos, firstPointRayCast, soundDistance))
        {
            return Mathf.Clamp(Mathf.InverseLerp(soundDistance, soundDistance / 3, Vector3.Distance(firstPointRayCast, soundSourcePos)), MinVolume, 1f);
        }
        return MinVolume;
    }

    bool FindDistanceClamp(Vector3 soundSourcePos, Vector3 rayPoint, float distance)
    {
        // Squared distances are compared to avoid a square root; the result is true only strictly
        // inside the range.
        if (distance * distance > (rayPoint - soundSourcePos).sqrMagnitude)
        {
            return true;
        }
        return false;
    }

    public virtual void OnMouseEnter()
    {
        mouseOnObject = true;
    }


    public virtual void OnMouseExit()
    {
        mouseOnObject = false;
    }


    public virtual IEnumerator CheckInfoSound(AudioFile infoSound)
    {
        Ray tempRay = Gui.mouseRay;
        // The cursor point is taken at a fixed 20-unit depth, independent of the source's
        // distance.
        float cameraDistance = 20f;
        Vector3 startPos = Vector3.zero;
        Vector3 curPos = Vector3.zero;

        // Samples the cursor point on two consecutive frames and repeats until it moved less than
        // 0.05 units, leaving early if the mouse leaves the object.
        do
        {
            if (!mouseOnObject)
            {
                yield break;
            }

            tempRay = Gui.mouseRay;
            startPos = tempRay.origin + tempRay.direction * (cameraDistance - Camera.main.nearClipPlane);
            yield return null;
            tempRay = Gui.mouseRay;
            curPos = tempRay.origin + tempRay.direction * (cameraDistance - Camera.main.nearClipPlane);
        } while (!(Vector3.Distance(startPos, curPos) < 0.05f));

        SamplePlayer.Instance.PlaySample(infoSound);
    }
}
