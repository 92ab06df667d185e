/*
 * Drives background music held on a separately loaded "MusicSource" object. Update polls for that
 * object by name until it appears, then takes its MasterVolume and runs any active fade, lowering
 * the volume linearly to zero before stopping the track. CheckForMusic loads an additive track
 * scene chosen by dungeon level when no source exists yet, and the Play methods pass a track
 * number on to the source. Every play or check call resets the fade timer and clears fadeOut, so
 * it cancels any fade in progress.
 */
using UnityEngine;

public class MusicManager : MonoBehaviour
{
	public bool Music = true;
	public bool fadeOut;
	private float fadeOutTime;
	private float fadeOutTimer;
	
	private bool endOfLevel;
	
	public float MasterVolume = 1.0f;
	
	private GameObject musicSourceObject;
	private MusicSource musicSourceScript;
	private bool musicSourceFound;
	
	// Use this for initialization
	void Start ()
	{
		fadeOutTime = 3.0f;
	}
	
	// Update is called once per frame
	void Update ()
	{	
		if(musicSourceFound)
		{
			if(fadeOut)
			{
				fadeOutTimer -= Time.deltaTime;
				
				if(fadeOutTimer <= 0)
				{
					musicSourceScript.StopTrack();
					fadeOutTimer = 0.0f;
					fadeOut = false;
					
					// Only an end-of-level fade destroys the source, which lets CheckForMusic load
					// a new one on the next level.
					if(endOfLevel)
					{
						Destroy(musicSourceObject);
						endOfLevel = false;
					}
				}
				else
				{
					// Volume falls linearly with the time left; for example, with fadeOutTime 3,
					// 1.5 seconds left and MasterVolume 1, the volume is 0.5.
					musicSourceObject.audio.volume = (fadeOutTimer/fadeOutTime) * MasterVolume;
				}
			}
		}
		else
		{
			musicSourceObject = GameObject.Find("MusicSource");
			if(musicSourceObject != null)
			{
				musicSourceScript = musicSourceObject.GetComponent<MusicSource>();
				musicSourceFound = true;
				MasterVolume = musicSourceScript.MasterVolume;
			}
		}
	}
	
	public void CheckForMusic()
	{
		// Falls back to level 1 when no Dungeon Manager is present; levels outside 1 to 9 load no
		// track scene.
		int currentLevel = 1;
		DungeonManager dmScript = null;
		GameObject dmObject = GameObject.Find("Dungeon Manager");
		if(dmObject != null)
		{
			dmScript = dmObject.GetComponent<DungeonManager>();
			if(dmScript != null)
			{
				currentLevel = dmScript.Level;
			}
		}
		
		musicSourceObject = GameObject.Find("MusicSource");
		if(Music && musicSourceObject == null)
		{
			if(currentLevel >= 1 && currentLevel <= 4)
			{
				Application.LoadLevelAdditive("LevelTrack1");
			}
			
			if(currentLevel == 5)
			{
				Application.LoadLevelAdditive("BossFight1Tracks");
			}
			
			if(currentLevel == 6)
			{
				Application.LoadLevelAdditive("SnowTracks");
			}
			
			if(currentLevel >= 7 && currentLevel <= 8)
			{
				Application.LoadLevelAdditive("LevelTrack2");
			}
			
			if(currentLevel == 9)
			{
				Application.LoadLevelAdditive("BossFight2Tracks");
			}
		}
		
		// The timer takes the current fadeOutTime, which stays at 0.8 after an end-of-level fade
		// until FadeMusic sets it back to 3.
		fadeOut = false;
		fadeOutTimer = fadeOutTime;
	}
	
	public void PlayMusic(int TrackNumber) //Play a track on repeat (shop, boss)
	{
		if(musicSourceScript != null)
		{
			musicSourceScript.PlayTrack(TrackNumber);
		}
		
		fadeOut = false;
		fadeOutTimer = fadeOutTime;
	}
	
	public void PlayMusicOnce(int TrackNumber) //Play a track once and stop (death theme, victory theme)
	{
		if(musicSourceScript != null)
		{
			musicSourceScript.PlayTrackOnce(TrackNumber);
		}
		
		fadeOut = false;
		fadeOutTimer = fadeOutTime;
	}
	
	public void PlayMusicOnceAndNextLoop(int TrackNumber) //Play a track once and the next track on repeat (new levels)
	{
		if(musicSourceScript != null)
		{
			musicSourceScript.PlayTrackOnceAndNextLoop(TrackNumber);
		}
		
		fadeOut = false;
		fadeOutTimer = fadeOutTime;
	}
	
	public void FadeMusicEndOfLevel()
	{
		int currentLevel = 1;
		DungeonManager dmScript = null;
		GameObject dmObject = GameObject.Find("Dungeon Manager");
		if(dmObject != null)
		{
			dmScript = dmObject.GetComponent<DungeonManager>();
			if(dmScript != null)
			{
				currentLevel = dmScript.Level;
			}
		}
		
		// Persistent music keeps playing across levels except after levels 4, 5, 8 and 9, where it
		// fades out over 0.8 seconds.
		if(musicSourceScript != null && (musicSourceScript.Persist == false || currentLevel == 4 || currentLevel == 5 ||
			currentLevel == 8 || currentLevel == 9))
		{
			fadeOut = true;
			fadeOutTime = 0.8f;
			fadeOutTimer = fadeOutTime;
			endOfLevel = true;
		}
	}
	
	public void FadeMusic ()
	{
		fadeOut = true;
		fadeOutTime = 3.0f;
		fadeOutTimer = fadeOutTime;
	}
}
