/*
 * Chooses which of three crew characters appear in the menu, which pose each plays and where it
 * stands, and which held props are visible. SetupCharacters runs from Initialize and again from
 * CameraPosition when returning from the map. With level progress above zero, each character is
 * shown unless the map's selected level falls in one of its ranges, and if shown it gets a random
 * pose. With no profile or no progress, only Evans appears, in a fixed pose.
 */
using UnityEngine;

public class CharactersAnimation : MonoBehaviour
{
    public static CharactersAnimation instance;

    [System.Serializable]
    public class AnimationSetup
    {
        [System.Serializable]
        public class AnimState
        {
            public string animationName;
            public Vector3 charPosition;
            public Vector3 charRotation;
        }
        [HideInInspector]
        public string charName;

        public GameObject[] objectInHend;

        /// <summary>
        /// Inclusive level ranges, x the lower bound and y the upper, in which this character is
        /// hidden.
        /// </summary>
        public Vector2Int[] MissinglevelRange;
        public GameObject character;
        public Animator animator;
        /// <summary>
        /// Poses to pick from; each pairs an Animator state name with the world position and Euler
        /// rotation the character is snapped to.
        /// </summary>
        public AnimState[] animationStates;
    }


    public AnimationSetup Pratt;
    public AnimationSetup Evans;
    public AnimationSetup Henson;

    public void Initialize()
    {
        instance = this;
        SetupCharacters();
    }

    public void SetupCharacters()
    {
        Pratt.charName = "Pratt";
        Evans.charName = "Evans";
        Henson.charName = "Henson";

        if (Persistent.activeProfile != null && Persistent.activeProfile.progress.GetLevelsProgress() > 0)//set up 
        {
            ShowChar(Pratt);
            SetAnimation(Pratt);

            ShowChar(Henson);
            SetAnimation(Henson);

            ShowChar(Evans);
            SetAnimation(Evans);
        }
        else if (Persistent.activeProfile == null || Persistent.activeProfile.progress.GetLevelsProgress() <= 0)//default
        {
            // This branch is the exact complement of the first condition, so one of the two always
            // runs.
            Evans.character.SetActive(true);
            Evans.animator.Play("Idle_choise_command");

            // If no entry is named "Idle_choise_command", this stays 0 and the first entry's
            // position and rotation are used with that animation.
            int indexOfstate = 0;
            for (int i = 0; i < Evans.animationStates.Length; i++)
            {
                if ("Idle_choise_command" == Evans.animationStates[i].animationName)
                {
                    indexOfstate = i;
                    break;
                }
            }

            Evans.character.transform.position = Evans.animationStates[indexOfstate].charPosition;
            Evans.character.transform.rotation = Quaternion.Euler(Evans.animationStates[indexOfstate].charRotation);

            foreach (var item in Evans.objectInHend)
            {
                item.SetActive(true);
            }

            Pratt.character.SetActive(false);
            Henson.character.SetActive(false);
        }
    }

    void ShowChar(AnimationSetup animationSetup)
    {
        int lvl = 0;

        // With no selected token lvl stays 0, so only a range containing 0 hides the character.
        // Example: range (3, 5) hides it for level 4 but not for level 6.
        if (Map.instance.tokenConteiner.selectedToken != null)
            lvl = Map.instance.tokenConteiner.selectedToken.lvl;

        for (int i = 0; i < animationSetup.MissinglevelRange.Length; i++)
        {
            if (lvl <= animationSetup.MissinglevelRange[i].y && lvl >= animationSetup.MissinglevelRange[i].x)
            {
                animationSetup.character.SetActive(false);
                return;
            }
        }
        animationSetup.character.SetActive(true);
    }

    void SetAnimation(AnimationSetup animationSetup)
    {
        // Also false when a parent is inactive; the character then keeps its previous pose and
        // props.
        if (!animationSetup.character.activeInHierarchy)
            return;

        // Integer Random.Range excludes the upper bound, so every index of animationStates can be
        // picked; an empty array throws on the next line.
        int index = Random.Range(0, animationSetup.animationStates.Length);
        string animName = animationSetup.animationStates[index].animationName;
        animationSetup.animator.Play(animName);

        animationSetup.character.transform.position = animationSetup.animationStates[index].charPosition;
        animationSetup.character.transform.rotation = Quaternion.Euler(animationSetup.animationStates[index].charRotation);

        InHends(animationSetup, animName);
    }

    void InHends(AnimationSetup animationSetup, string animName)
    {
        // Props are shown only for Evans in the two Idle_choise poses; any other character or pose
        // hides every prop.
        if (animationSetup.charName == "Evans")
        {
            if (animName == "Idle_choise_command" || animName == "Idle_choise_stay")
            {
                foreach (var item in animationSetup.objectInHend)
                {
                    item.SetActive(true);
                }
                return;
            }
        }

        foreach (var item in animationSetup.objectInHend)
        {
            item.SetActive(false);
        }
    }
}
