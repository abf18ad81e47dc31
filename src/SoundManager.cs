/*
 * Plays music, effects and voices through AudioSources that a persistent SoundManager adds to its
 * own object: one music source, sixteen effect sources and four voice sources. Callers reach it
 * through Instance and pass enum indexes into the serialized clip arrays. Update copies the shared
 * SoundVolume levels and mute flags onto every source each frame and advances a linear music
 * fade-out. Start loads the mute flags from PlayerPrefs and saves the current levels as the bases
 * for the fade.
 */
using UnityEngine;

/// <summary>
/// Holds the level, mute flag and base level shared by all sources of one kind; a mute flag set to
/// true silences that kind.
/// </summary>
[System.Serializable]
public class SoundVolume {
	public float BGM = 1;
	public float SE  = 1;
	public float VOICE  = 1;
    public bool BGMMute = true;
    public bool SEMute = true;
    public bool VOICEMute = true;
    public float BGMBase = 1;
    public float SEBase = 1;
    public float VOICEBase = 1;
    public bool LOOP = true;

    /// <summary>
    /// Restores the levels, mute flags and LOOP to their defaults, but the base levels keep their
    /// values.
    /// </summary>
    public void Init()
    {
        BGM = 1;
        SE = 1;
        VOICE = 1;
        BGMMute = true;
        SEMute = true;
        VOICEMute = true;
        LOOP = true;
    }
}

public class SoundManager : MonoBehaviour {
    /// <summary>
    /// These hold the seconds elapsed in the current fade and its total length, and FadeOutFlag
    /// marks a fade in progress.
    /// </summary>
    float FadeBaseTime;
    float FadeOutTime;
    bool FadeOutFlag;

    protected static SoundManager instance;
	AudioSource BGMsource;
	public AudioClip[] BGM;
	AudioSource[] SEsources = new AudioSource[16];
	public AudioClip[] SE;
	AudioSource[] VOICEsources = new AudioSource[4];
	public AudioClip[] VOICE;
	public SoundVolume volume = new SoundVolume();

	public static SoundManager Instance {
		get { 
			if (instance == null) {
				// The first use finds the object with a scene search and caches it; when none
				// exists, it logs an error and returns null.
				instance = (SoundManager)FindObjectOfType(typeof(SoundManager));
				if (instance == null) {
					Debug.LogError("SoundManager Instance Error");
				}
			}
            return instance;
		}
	}

    void Awake()
    {
        //シーンを移動してもこのゲームオブジェクトは破棄されない。
        //このタグの複数作成防止
        GameObject[] SoundManagers = GameObject.FindGameObjectsWithTag("SoundManager");
        // The duplicate check counts objects tagged SoundManager, so it depends on this object
        // carrying that tag.
        if (SoundManagers.Length > 1)
        {
            Destroy(this.gameObject);
        }
        else
        {
            DontDestroyOnLoad(this.gameObject);
        }

        BGMsource = this.gameObject.AddComponent<AudioSource>();
		BGMsource.loop = true;
		for (int i=0; i<SEsources.Length; i++) {
			SEsources[i] = this.gameObject.AddComponent<AudioSource>();
        }
		for (int i=0; i<VOICEsources.Length; i++) {
			VOICEsources[i] = this.gameObject.AddComponent<AudioSource>();
		}
	}

    void Update() {
        // BGMのミュート
        BGMsource.mute = volume.BGMMute;

        // SEのミュート
        foreach (AudioSource sound in SEsources)
        {
            sound.mute = volume.SEMute;
        }

        // VOICEのミュート
        foreach (AudioSource sound in VOICEsources)
        {
            sound.mute = volume.VOICEMute;
        }

        // BGMのボリューム
        BGMsource.volume = volume.BGM;

        // SEのボリューム
        foreach (AudioSource sound in SEsources)
        {
            sound.volume = volume.SE;
        }

        // VOICEのボリューム
        foreach (AudioSource sound in VOICEsources)
        {
            sound.volume = volume.VOICE;
        }

        if (FadeOutFlag==true)
        {
            FadeBaseTime += Time.deltaTime;
            // The music fades linearly from BGMBase. With a base of 1 and sec of 2, the level is
            // 0.5 after one second and reaches 0 at two seconds; then the music stops, the clip is
            // cleared and the level returns to the base.
            volume.BGM = volume.BGMBase * (1 - FadeBaseTime / FadeOutTime);
            if (volume.BGM <= 0)
            {
                BGMsource.Stop();
                BGMsource.clip = null;
                FadeOutFlag = false;
                volume.BGM = volume.BGMBase;
            }
        }
    }
	public void PlayBGM(BGM_NUM index, bool loop = true)
    {
        // An index outside the clip array is ignored without any message.
        if (0 > (int)index || BGM.Length <= (int)index)
        {
			return;
        }

        // すでに再生しているBGMだったら何もしない
        if (BGMsource.clip == BGM[(int)index])
        {
            return;
        }

        // フェードアウト中だったら音量を戻す
        if (FadeOutFlag == true)
        {
            // Cancelling a running fade restores the base level, so the new track does not start
            // quiet.
            FadeOutFlag = false;
            volume.BGM = volume.BGMBase;
        }

        // BGMを変えて再生
		BGMsource.Stop();
		BGMsource.clip = BGM[(int)index];
		BGMsource.Play();
        BGMsource.loop = loop;
	}

    /// <summary>
    /// 再生中のBGMの停止
    /// </summary>
    public void StopBGM()
    {
        BGMsource.Stop();
        BGMsource.clip = null;
	}

    /// <summary>
    /// フェードアウトで停止
    /// </summary>
    public void StopFadeOutBGM(float sec)
    {
        // A call made during a running fade is ignored, so the fade length cannot be changed
        // partway.
        if (FadeOutFlag == false)
        {
            FadeBaseTime = 0.0f;
            FadeOutFlag = true;
            FadeOutTime = sec;
        }
    }

    /// <summary>
    /// 再生中のBGMの一時停止
    /// </summary>
    public void PauseBGM()
    {
		BGMsource.Pause ();
	}

    /// <summary>
    /// 一時停止中のBGMの再生
    /// </summary>
    public void RestartBGM()
    {
        // Resumes only while a clip is set; StopBGM and a finished fade both clear it.
        if (BGMsource.clip == null)
        {
			return;
        }
		BGMsource.Play ();
	}

    /// <summary>
    /// SEを再生
    /// </summary>
	public void PlaySE(SE_NUM index, float _delay = 0, bool loop = false)
    {
        if (0 > (int)index || SE.Length <= (int)index)
        {
            return;
        }

        // ディレイ
        ulong _delayNum = (ulong)(_delay * 44100);

        // AudioSourceの中で音が鳴っていないやつを探して再生
        foreach (AudioSource sound in SEsources)
        {
            // Uses the first idle source; when all sixteen are busy, the effect is dropped.
            if (!sound.isPlaying)
            {
                sound.clip = SE[(int)index];
                sound.Play(_delayNum);
                sound.loop = loop;
                break;
            }
        }
    }

    /// <summary>
    /// 再生中のSEの停止
    /// </summary>
    public void StopSE()
    {
        foreach (AudioSource sound in SEsources)
        {
            sound.Stop();
            sound.clip = null;
        }
    }

    /// <summary>
    /// 再生中のSEの停止(指定したSEは除く)
    /// </summary>
    public void StopSEButThis(SE_NUM index)
    {
        foreach (AudioSource sound in SEsources)
        {
            // Sources that hold the given clip keep playing.
            if (sound.clip != SE[(int)index])
            {
                sound.Stop();
                sound.clip = null;
            }
        }
    }

    /// <summary>
    /// SEが再生しているか
    /// </summary>
    public bool isPlaySE()
    {
        foreach (AudioSource sound in SEsources)
        {
            if (sound.isPlaying == true)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 指定したSEが再生しているか
    /// </summary>
    public bool isPlaySEThis(SE_NUM index)
    {
        foreach (AudioSource sound in SEsources)
        {
            // Returns true only when a source that holds the clip is actually playing, not merely
            // assigned it.
            if (sound.clip == SE[(int)index])
            {
                if (sound.isPlaying == true)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// VOICEを再生
    /// </summary>
	public void PlayVOICE(VOICE_NUM index, float _delay = 0, bool loop = false)
    {
        if (0 > (int)index || VOICE.Length <= (int)index)
        {
            return;
        }

        // ディレイ
        ulong _delayNum = (ulong)(_delay * 44100);

        // AudioSourceの中で音が鳴っていないやつを探して再生
        foreach (AudioSource sound in VOICEsources)
        {
            // Uses the first idle voice source; when all four are busy, the voice is dropped.
            if (!sound.isPlaying)
            {
                sound.clip = VOICE[(int)index];
                sound.Play(_delayNum);
                sound.loop = loop;
                break;
            }
        }
    }

    /// <summary>
    /// 再生中のVOICEの停止
    /// </summary>
    public void StopVOICE()
    {
        foreach (AudioSource sound in VOICEsources)
        {
            sound.Stop();
            sound.clip = null;
        }
    }

    /// <summary>
    /// VOICEが再生しているか
    /// </summary>
    public bool isPlayVOICE()
    {
        foreach (AudioSource sound in VOICEsources)
        {
            if (sound.isPlaying == true)
            {
                return true;
            }
        }
        return false;
    }

    // ボリュームの初期化
    public void UpdateSoundVolume()
    {
        // A missing key reads as false, which leaves that kind unmuted.
        volume.BGMMute   = PlayerPrefsBool.GetBool("Sound.BGM"   );
        volume.SEMute    = PlayerPrefsBool.GetBool("Sound.SE"    );
        volume.VOICEMute = PlayerPrefsBool.GetBool("Sound.VOICE" );

        // 現在のボリュームを基準値として保存する。
        volume.BGMBase   = volume.BGM;
        volume.SEBase    = volume.SE;
        volume.VOICEBase = volume.VOICE;
    }

    void Start()
    {
        UpdateSoundVolume();
    }
}
