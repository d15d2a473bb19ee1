/*
 * ScriptableObject data holding named characters with base sprites; Emotion likewise pairs a name
 * with a sprite.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharactersEmotions : ScriptableObject
{
    public List<Character> characters = new List<Character>();
}
[System.Serializable]
public class Character
{
    public string name;
    public Sprite baseSprite;
}
[System.Serializable]
public class Emotion
{
    public string name;
    public Sprite emotion;
}
