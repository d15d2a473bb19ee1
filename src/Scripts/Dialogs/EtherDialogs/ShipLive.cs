/*
 * Tracks the ship's health in the asteroid level. An asteroid hit spawns effects and takes damage
 * off both the game and a local HP count. Once no asteroids are left in the wave or on the field,
 * the end cut scene runs, with an extra achievement if no damage was taken.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShipLive : MonoBehaviour
{
    public float live;
    private float curHP;

    public Game game;

    public bool levelComplete = false;

    public AsteroidCreate asteroidCreat;

    public ParticleSystem boomPS;
    public ParticleSystem smokePS;
    public System.Action onPlayBoom;

    private void OnCollisionEnter(Collision col)
    {
        if (col.gameObject.layer == 12)
        {
            ContactPoint contact = col.GetContact(0);
            Asteroid asteroid = col.gameObject.GetComponent<Asteroid>();
            // Turning the asteroid's collider off first stops the same asteroid from counting a
            // second hit before it is destroyed.
            col.gameObject.GetComponent<Collider>().enabled = false;

            if (boomPS != null)
                Instantiate(boomPS, contact.point, boomPS.transform.rotation).Play();

            if (smokePS != null)
            {
                ParticleSystem smoke = Instantiate(smokePS, contact.point, smokePS.transform.rotation);
                smoke.transform.SetParent(transform);
                smoke.Play();
            }

            game.ReceiveDamage(asteroid.damage);

            curHP -= asteroid.damage;

            asteroidCreat.asteroidOnField.Remove(asteroid.gameObject);
            // onPlayBoom has no default, so it must be assigned before any hit. ShipMoving sets it
            // in Start.
            onPlayBoom();
            Destroy(asteroid.gameObject);
        }
    }

    public void Start()
    {
        game.UseHpMode(OnStarFell);
        curHP = live;
    }

    private void Update()
    {
        if (!levelComplete && asteroidCreat.wave.Count == 0 && asteroidCreat.asteroidOnField.Count == 0)
        {
            if(curHP == live) {
                // full hp
                AchieveListener.instance.ShipFullHP();
            }
            
            // through asteroid
            AchieveListener.instance.throughAsteroid();

            RunCutScene();
            // The flag makes the end sequence run only once.
            levelComplete = true;
        }
    }

    private void OnStarFell(int state)
    {
        // State 4 from the game's HP mode ends the level. Other states go to the GUI.
        if (state == 4)
        {
            RunCutScene();
        } else
        {
            Gui.instance.OnTimeStateIsChanged(state);
        }
    }

    private void RunCutScene()
    {
        Debug.Log("Start end Dialogues");

        asteroidCreat.spawn = false;

        if(Game.instance.timer.timer == 0)
            Game.instance.timer.SetNeedTime(0.001f);

        TaskService.Set(Task.holdOnLonger,1);
    }

}
