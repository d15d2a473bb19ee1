/*
 * Collects the game events posted during one frame into a list on a single static instance, which
 * Occur and MadeSomething query and LateUpdate empties. Initialize must run before any Add or
 * query.
 */
using System.Collections.Generic;
using UnityEngine;

public class EventManager : MonoBehaviour
{
    private static EventManager instance;
    private List<GameEvent> events = new List<GameEvent>();

    public void Initialize()
    {
        instance = this;
    }

    #region Public static methods
    // Клики и нажатия не обрабатываются, пока игра не запущена.
    // Игра запускается через этот метод.
    // Необходимо вызавать каждый раз при совершении действия в игре
    public static void Add(Entity entity, GameEvent ev)
    {
        // Events ordered below onStart count as player actions; the first one starts the game,
        // while posting onStart itself does not.
        if (ev < GameEvent.onStart && !Game.Started)
        {
            Game.StartGame();
        }
        instance.events.Add(ev);
    }
    #endregion

    #region LateUpdate
    private void LateUpdate()
    {
        // Events therefore live only until this component's LateUpdate in the frame they were
        // added.
        events.Clear();
    }
    #endregion

    #region Public features
    public static bool Occur(GameEvent ev)
    {
        for (int i = 0; i < instance.events.Count; i ++)
        {
            if (instance.events[i] == ev)
            {
                return true;
            }
        }
        return false;
    }
    public static bool MadeSomething()
    {
        for (int i = 0; i < instance.events.Count; i++)
        {
            if (instance.events[i] < GameEvent.onStart)
            {
                return true;
            }
        }
        return false;
    }
    #endregion
}
