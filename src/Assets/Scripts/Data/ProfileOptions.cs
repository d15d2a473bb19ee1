/*
 * Serializable per-profile settings for volumes, mute, fullscreen, cursor and tips, with their
 * defaults.
 */
using System;

[Serializable]
public class ProfileOptions
{
	public float music		= 0.5f;
	public bool mute = false;
	public float effects	= 0.7f;
	public bool fullscreen  = true;
	public bool cursor	    = true;
	public bool disableTips = false;
}
