using System;
using UnityEngine;

[Serializable]
// setup строк диалога - к левой стороне или к правой и положение поинтера для стрелочек из ключа
public class DialoguesSetup {
    public Side side;
    public string textKey;
    public int characterIndx;
    public string arrows;

    /// <summary>
    /// Какая сторона у диалогового окна 
    /// </summary>
    public enum Side
    {
        left,
        right
    }
}
