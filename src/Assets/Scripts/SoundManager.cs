/*
 * Plays all game audio. Named sound effects come from m_commonClips, indexed by name in Awake.
 * Each sound effect gets its own temporary GameObject, tracked in m_se until it stops. Voices
 * share one reused source, so a new voice cuts off the previous one. A single looping background
 * track is faded in by coroutines, with clips cached by name and loaded from Resources or from a
 * downloaded local file. It is faded out by StopBGM.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class SoundManager : MonoBehaviour 
{	

	public float BGMVolume {
		set { 
			// Maps the 0–1 setting onto 0–0.3; for example 0.5 gives 0.15. The new value is
			// applied to the playing track at once.
			m_bgmVolume = Mathf.Lerp(0f, 0.3f, Mathf.Clamp01(value));
			if(m_bgm != null)
			{
				AudioSource src = m_bgm.GetComponent<AudioSource>();
				src.volume = m_bgmVolume;
			}
		}
	}
	public float SEVolume {
		// Stored as given and read only when a voice or sound effect starts, so sounds already
		// playing keep their volume.
		set { m_seVolume = value; }
	}
	public bool Mute {
		set { AudioListener.volume = (value)? 0f : 1f; }
	}
	
	public AudioClip[] m_commonClips = null;
	private Dictionary<string, AudioClip> m_clipMap = null;
	private GameObject m_bgm = null;
	private Dictionary<string, AudioClip> m_bgmClip = null;
	private AudioSource m_voiceSource = null;
	private float m_bgmVolume;
	private float m_seVolume;
	
	private List<AudioSource> m_se = new List<AudioSource>();
	/// <summary>
	/// At most this many tracked sound effects at once.
	/// </summary>
	private int m_maxSENum = 32;
	
	// Use this for initialization
	
	void Awake()
	{
		m_clipMap = new Dictionary<string, AudioClip>();
		// Dictionary.Add throws if two common clips share a name.
		foreach( AudioClip clip in m_commonClips ) {
			m_clipMap.Add( clip.name, clip );
		}
		
		m_bgmClip = new Dictionary<string, AudioClip>();
		GameObject voiceSrc = new GameObject( "voiceSrc" );
		voiceSrc.transform.parent = this.transform;
		m_voiceSource = voiceSrc.AddComponent<AudioSource>();
		m_voiceSource.maxDistance = 15f;
	}
	
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
	
	/// <summary>
	/// Ignored when the clip does not load; otherwise any voice still playing is stopped and
	/// replaced.
	/// </summary>
	public void PlayVoice( string name, Vector3 pos )
	{
		AudioClip clip = Globals.Instance.BundleManager.LoadResource<AudioClip>("Voice", name, false);
		if( null != clip ) {
			if( m_voiceSource.isPlaying ) {
				m_voiceSource.Stop();
			}
			m_voiceSource.transform.position = pos;
			
			m_voiceSource.clip = clip;
			m_voiceSource.volume = m_seVolume;
			m_voiceSource.Play();
		}
	}
	
	public void PlaySE( string name )
	{
		PlaySE( name, Vector3.zero );
	}
	
	public void PlaySE( string name, Vector3 pos )
	{
		// The cap is checked only on this by-name path; the AudioClip overload adds without
		// checking.
		if( m_se.Count >= m_maxSENum ) {
			return;
		}
		
		AudioClip clip = null;
		m_clipMap.TryGetValue( name, out clip );
		if( null == clip ) {
			return;
		}
		
		PlaySE( clip, pos );
	}
	
	/// <summary>
	/// Each call creates a new GameObject at pos whose source is audible up to 15 units.
	/// </summary>
	public void PlaySE( AudioClip clip, Vector3 pos )
	{
		GameObject audioSrc = new GameObject( "se" );
		audioSrc.transform.position = pos;
		
		AudioSource src = audioSrc.AddComponent<AudioSource>();
		src.clip = clip;
		src.volume = m_seVolume;
		src.maxDistance = 15.0f;
		src.Play();
		
		m_se.Add( src );
		// The delegate removes this source from m_se and returns true once playback has stopped.
		AutoDestroyObject ado = audioSrc.AddComponent<AutoDestroyObject>();
		ado.m_match = delegate( AutoDestroyObject o1 ) {
			
			if( !src.isPlaying ) {
				m_se.Remove( src );
				return true;
			}
			return false;
		};
	}
	
	public void StopBGM(float duration)
	{
		StartCoroutine( DoStopBGM( duration ) );
	}
	
	IEnumerator DoStopBGM(float duration)
	{
		if( null == m_bgm ) {
			yield break;
		}
		// The object is captured first, so the fade still destroys this track even if PlayBGM
		// replaces m_bgm during it.
		GameObject bgm = m_bgm;
		
		AudioSource src = m_bgm.GetComponent<AudioSource>();
		
		float currentVol = src.volume;
		float targetVol = 0f;
	
		float delta = targetVol - currentVol;
		EZAnimation.Interpolator interp = EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.Linear);
		float t = 0f;
		while(t < duration)
		{
			float v = interp(t, currentVol, delta, duration);
			// A track destroyed by PlayBGM compares equal to null, which ends the fade early.
			if( null == src ) {
				yield break;
			}
			src.volume = v;
			t += Time.deltaTime;
			yield return null;
		}
		
		Destroy( bgm );
	}
	
	public void PlayBGM(string name)
	{
		PlayBGM(name, 1.0f);
	}
	
	public void PlayBGM(string name, float duration)
	{
		// The old track is destroyed right away, without a fade-out.
		if(m_bgm != null)
		{
			Destroy(m_bgm);	
		}
		
		GameObject go = new GameObject("bgm");
		go.transform.parent = this.transform;
		AudioSource src = go.AddComponent<AudioSource>();
		
		src.volume = m_bgmVolume;
		src.loop = true;
		
		m_bgm = go;		
		
		// A cached clip starts at the full BGM volume at once, without a fade.
		if(m_bgmClip.ContainsKey(name))
		{
			src.clip = m_bgmClip[name];
			src.Play();
		}
		else
		{			
			string path = WebComm.m_bundleBase + "bgm/" + name;
			WWW www = null;
			// Resources is tried first; a clip found there is cached and faded in.
			AudioClip ac = Resources.Load("BGM/" + name, typeof(AudioClip)) as AudioClip;
			if(ac != null)
			{
				m_bgmClip.Add(name, ac);
				src.clip = ac;
				StartCoroutine(DoPlayBGM( src, duration ));
			}
			else
			{
				// Otherwise the clip is read from the downloaded local file game-music/<name>.mp3.
				StartCoroutine(DoPlayBGM(name, "game-music/"+name+".mp3", src, duration));
			}
		}
	}
	
	IEnumerator DoPlayBGM(string name, string file, AudioSource src, float duration)
	{
		string localpath = Downloader.m_instance.GetLocalPath(file);
		WWW www = new WWW("file:///" + localpath);
		// Steps the inner coroutine by hand, so each of its steps waits exactly one frame.
		IEnumerator ie = DoPlayBGM(name, src, www, duration);
		while( ie.MoveNext() ) {
			yield return null;
		}
	}
	
	/// <summary>
	/// Fades in from 0 to m_bgmVolume over the duration; the target is read once, so the fade
	/// overwrites any BGMVolume change made while it runs.
	/// </summary>
	IEnumerator DoPlayBGM(AudioSource src, float duration)
	{
		src.Play();
		
		float currentVol = 0f;
		float targetVol = m_bgmVolume;
		
		float delta = targetVol - currentVol;
		EZAnimation.Interpolator interp = EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.Linear);
		float t = 0f;
		while(t < duration)
		{
			float v = interp(t, currentVol, delta, duration);
			if( null == src ) {
				break;
			}
			src.volume = v;
			t += Time.deltaTime;
			yield return null;
		}
	}
	
	IEnumerator DoPlayBGM(string name, AudioSource src, WWW www, float duration)
	{
		Debug.Log(www.url);
		while(!www.isDone){
			yield return null;
		}
		// If the load fails, the method returns without a clip, and the silent track stays as
		// m_bgm.
		if( ! string.IsNullOrEmpty( www.error ) ) {
			yield break;
		}
		
		src.clip = www.GetAudioClip(false, true);
		m_bgmClip.Add(name, src.clip);
			
		Debug.Log(src.clip.length);
		Debug.Log("bgm ok.");
		src.Play();
		
		float currentVol = 0f;
		float targetVol = m_bgmVolume;
		
		float delta = targetVol - currentVol;
		EZAnimation.Interpolator interp = EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.Linear);
		float t = 0f;
		while(t < duration)
		{
			float v = interp(t, currentVol, delta, duration);
			if( null == src ) {
				break;
			}
			src.volume = v;
			t += Time.deltaTime;
			yield return null;
		}
	}
}
