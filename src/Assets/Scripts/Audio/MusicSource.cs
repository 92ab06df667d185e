using UnityEngine;

public class MusicSource : MonoBehaviour {
	
	public bool Persist;
	public bool Intro;
	public bool Loop;
	
	public AudioClip[] MusicTracks;
	
	public int currentTrackNumber;
	public float MasterVolume = 1.0f;
	
	private bool playNextTrack;
	
	// Use this for initialization
	void Awake () {
		if(Persist)
		{
			DontDestroyOnLoad(this);
		}
		
		// Intro wins over Loop, and every mode starts at track 0.
		if(Intro)
		{
			PlayTrackOnceAndNextLoop(0);
		}
		else if(Loop)
		{
			PlayTrack(0);
		}
		else
		{
			PlayTrackOnce(0);
		}
	}
	
	// Update is called once per frame
	void Update () {
		// Runs once the intro clip has finished. MusicTracks must hold an entry after
		// currentTrackNumber.
		if(playNextTrack && !audio.isPlaying)
		{
			playNextTrack = false;
			
			audio.Stop();
			
			currentTrackNumber += 1;
			audio.clip = MusicTracks[currentTrackNumber];
			audio.loop = true;
			
			audio.Play();
		}
	}
	
	public void StopTrack()
	{
		playNextTrack = false;
		// Clearing the flag keeps Update from starting the next track once playback has stopped.
		audio.Stop();
	}
	
	public void PlayTrack(int TrackNumber) //Play a track on repeat (shop, boss)
	{
		audio.volume = MasterVolume;
		
		audio.loop = true;
		currentTrackNumber = TrackNumber;
		audio.clip = MusicTracks[currentTrackNumber];
		audio.Play();
	}
	
	public void PlayTrackOnce(int TrackNumber) //Play a track once and stop (death theme, victory theme)
	{
		audio.volume = MasterVolume;
		
		audio.loop = false;
		currentTrackNumber = TrackNumber;
		audio.clip = MusicTracks[currentTrackNumber];
		audio.Play();
	}
	
	public void PlayTrackOnceAndNextLoop(int TrackNumber) //Play a track once and the next track on repeat (new levels)
	{
		currentTrackNumber = TrackNumber;
		playNextTrack = true;
		PlayTrackOnce(currentTrackNumber);
	}
}
