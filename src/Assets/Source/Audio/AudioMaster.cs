/*
 * Plays the game's music and sound effects through AudioSource components it builds on the main
 * camera, plus a source on its own object for the gas and start sounds. RecreateSources destroys
 * the camera's sources, adds four new ones, and starts menu or level music depending on
 * GameMaster's current state. The play methods then reuse those four fields. So RecreateSources
 * has to run before ButtonClick, GearShift, PLayLevelBG or the level result methods; PLayMenuBG
 * calls it itself when BGSource is missing. Other code reaches the class through the static
 * instance that Awake sets.
 */
using Assets.Source.Masters;
using Assets.Source.Utilities;
using UnityEngine;

namespace Assets.Source.Audio
{
    public class AudioMaster : MonoBehaviour, ISingleton
    {
        #region Singleton
        /// <summary>
        /// Awake sets this to the latest instance, while singleton sets it only when it is still
        /// null.
        /// </summary>
        public static AudioMaster instance;
        #endregion

        [Header("Audio Clips")]
        public AudioClip menuBGClip;
        public AudioClip levelBGClip;
        public AudioClip levelCompleteClip;
        public AudioClip levelFailedClip;
        public AudioClip buttonClickClip;
        public AudioClip gearShiftClip;
        public AudioClip gasClip;
        public AudioClip startClip;
        [Header("Bases Audios")]
        public AudioSource[] basesAudios;

        /// <summary>
        /// RecreateSources and PLayMenuBG give this volume to BGSource; level music uses 0.33
        /// instead.
        /// </summary>
        [Header("Audio Settings")]
        public float musicVolume = 0.6f;

        [HideInInspector] public AudioSource BGSource;
        [HideInInspector] public AudioSource levelResultSource;
        [HideInInspector] public AudioSource buttonClickSource;
        [HideInInspector] public AudioSource gearShiftSource;

        /// <summary>
        /// RecreateSources caches this. CreateAndPlayOnce adds its source to this camera, so
        /// RecreateSources must have run first.
        /// </summary>
        Camera mainCamera;
        AudioSource audioSource;

        #region Main Methods

        public void RecreateSources()
        {
            mainCamera = Camera.main;

            // GetComponentsInChildren also finds sources on the camera's children, so every source
            // under the camera is removed before the four new ones are added.
            var audioSources = mainCamera.GetComponentsInChildren<AudioSource>();
            foreach (var item in audioSources)
            {
                Destroy(item);
            }

            buttonClickSource = mainCamera.gameObject.AddComponent<AudioSource>();
            BGSource = mainCamera.gameObject.AddComponent<AudioSource>();
            BGSource.volume = musicVolume;
            levelResultSource = mainCamera.gameObject.AddComponent<AudioSource>();
            gearShiftSource = mainCamera.gameObject.AddComponent<AudioSource>();


            // The tutorial, levels menu and start menu states get menu music; every other state
            // gets level music.
            if (GameMaster.instance.gameState == GameMaster.GameState.GameTutorial || GameMaster.instance.gameState == GameMaster.GameState.LevelsMenu || GameMaster.instance.gameState == GameMaster.GameState.StartMenu)
            {
                PLayMenuBG();
            }
            else
            {
                PLayLevelBG();
            }
        }


        private void Awake()
        {
            instance = this;
            // Only PlayGasSound and PlayStartSound use this source, with PlayOneShot at full
            // volume.
            audioSource = GetComponent<AudioSource>();
        }



        void CreateAndPlay(AudioSource audioSource, AudioClip audioClip)
        {
            if (audioSource == BGSource)
            {
                audioSource.playOnAwake = false;
            }

            audioSource.playOnAwake = false;
            audioSource.clip = audioClip;
            // Every clip passed here loops, so it repeats until Stop is called on the source.
            audioSource.loop = true;
            audioSource.Play();
        }

        void CreateAndPlayOnce(AudioSource audioSource, AudioClip audioClip)
        {
            if(audioSource)
            {
                Destroy(audioSource);
            }
            // The new source goes on the main camera and plays the clip once through PlayOneShot.
            audioSource = mainCamera.gameObject.AddComponent<AudioSource>();
            audioSource.PlayOneShot(audioClip);
        }

        public void PLayMenuBG()
        {
            // A Unity component tests false when it is null or destroyed; in that case all sources
            // are rebuilt before the menu clip starts.
            if (BGSource)
            {
                if (BGSource.isPlaying)
                {
                    BGSource.Stop();
                }
                CreateAndPlay(BGSource, menuBGClip);
            }
            else
            {
                RecreateSources();
                CreateAndPlay(BGSource, menuBGClip);
            }
            BGSource.volume = musicVolume;
        }

        public void PlayGasSound()
        {
            audioSource.PlayOneShot(gasClip, 1f);
        }

        public void PlayStartSound()
        {
            audioSource.PlayOneShot(startClip, 1f);
        }

        public void PLayLevelBG()
        {
            // Unlike PLayMenuBG, this method does not rebuild sources, so BGSource must already
            // exist.
            if (BGSource.isPlaying)
            {
                BGSource.Stop();
            }

            CreateAndPlay(BGSource, levelBGClip);
            // Level music plays quieter than musicVolume until PLayMenuBG or RecreateSources sets
            // it back.
            BGSource.volume = 0.33f;
        }

        public void ButtonClick()
        {
            buttonClickSource.PlayOneShot(buttonClickClip);
        }

        public void GearShift()
        {
            gearShiftSource.PlayOneShot(gearShiftClip);
        }

        public void PlayLevelComplete()
        {
            // Both result clips share one source, so starting one cuts off the other.
            levelResultSource.clip = levelCompleteClip;
            levelResultSource.Play();
        }

        public void PlayLevelFailed()
        {
            levelResultSource.clip = levelFailedClip;
            levelResultSource.Play();
        }

        public void StopPlaying()
        {
            // Only music and the result clip stop here; one-shot effects and the gear and click
            // sources keep playing.
            BGSource.Stop();
            levelResultSource.Stop();
        }
        #endregion


        # region ISingleton implementation

        /// <summary>
        /// Singleton pattern implementation
        /// </summary>
        public void singleton()
        {
            // Keeps the first registered instance and at once destroys the whole object holding
            // any later copy.
            if (instance == null)
            {
                instance = this;
            }
            else
            {
                DestroyImmediate(gameObject);
            }
        }
        #endregion
    }
}
