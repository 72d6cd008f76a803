/*
 * Switches the scene between day and night by changing the direct light's intensity, the camera's
 * clear flags and a group of night lights. Update decides what drives the switch: during play in
 * career mode it follows the level's night flag with instant changes, and otherwise a countdown
 * timer toggles with a fade every changeTimeout seconds. NightOn and NightOff record the new state
 * and restart the timer before any fade coroutine finishes, so the timer cannot fire again
 * mid-fade.
 */
using Assets.Source.DataControl.GameData;
using Assets.Source.Utilities;
using System.Collections;
using UnityEngine;

namespace Assets.Source.Masters
{
    public class DayTimeMaster:MonoBehaviour, ISingleton
    {
        /// <summary>
        /// Set by singleton(); any later instance destroys its own GameObject instead.
        /// </summary>
        public static DayTimeMaster instance;

        public Light directLight;
        public Camera cam;
        public bool autoChange;
        public GameObject nightLights;

        /// <summary>
        /// Seconds between automatic toggles; the default 900 gives fifteen minutes each of day and
        /// night.
        /// </summary>
        public float changeTimeout = 900f;

        /// <summary>
        /// Counts down every frame even while autoChange is off, so it only triggers a toggle once
        /// autoChange is set.
        /// </summary>
        private float _timer;
        private bool nightNow = false;

        /// <summary>
        /// In Play state, career mode mirrors the level's night flag instantly; other modes hand
        /// control to the timer.
        /// </summary>
        private void Update()
        {
            if (GameMaster.instance.gameState == GameMaster.GameState.Play)
            {
                if (DataContainer.instance.gameMode == DataContainer.GameModes.CAREER)
                {
                    if (autoChange)
                        autoChange = false;
                    // Switches only when the level flag and the current state differ, so this runs
                    // once per change rather than every frame.
                    if (GameMaster.instance.ls.night != nightNow)
                    {
                        if (nightNow)
                            NightOff(false);
                        else
                            NightOn(false);
                    }

                }
                else
                if (!autoChange)
                {
                    // On leaving career mode the cycle restarts from day with a full timer, since
                    // NightOff resets _timer.
                    NightOff(false);
                    autoChange = true;
                }

            }

            _timer -= Time.deltaTime;
            if (autoChange && _timer < 0)
            {
                if (nightNow)
                    NightOff(true);
                else NightOn(true);
            }
        }      

        public void NightOn(bool smooth)
        {
            if (smooth)
            {
                StartCoroutine(SmoothLightOff());
            }
            else
            {
                cam.clearFlags = CameraClearFlags.SolidColor;
                directLight.intensity = 0.2f;
                nightLights.SetActive(true);
            }
            nightNow = true;
            _timer = changeTimeout;
        } 
        
        public void NightOff(bool smooth)
        {
            if (smooth)
            {
                StartCoroutine(SmoothLightOn());
            }
            else
            {
                directLight.intensity = 1f;
                cam.clearFlags = CameraClearFlags.Skybox;
                nightLights.SetActive(false);
            }
            nightNow = false;
            _timer = changeTimeout;
        }

        IEnumerator SmoothLightOn()
        {
            int i = 10;
            // Takes 60 steps of 0.2 s, about 12 s, raising intensity from 0.2 (i=10) to 1.38
            // (i=69); at i=50, intensity 1.0, the skybox returns and the night lights go off.
            while (i < 70)
            {
                yield return new WaitForSeconds(0.2f);
                if (i == 50)
                {
                    cam.clearFlags = CameraClearFlags.Skybox;
                    nightLights.SetActive(false);
                }
                directLight.intensity = i * 0.02f;

                i++;
            }     

        }

        IEnumerator SmoothLightOff()
        {
            int i = 70;
            // Mirrors SmoothLightOn: 60 steps from 1.4 (i=70) down to 0.22 (i=11); at i=30,
            // intensity 0.6, the camera switches to a solid colour and the night lights come on.
            while (i > 10)
            {
                yield return new WaitForSeconds(0.2f);
                if (i == 30)
                {
                    cam.clearFlags = CameraClearFlags.SolidColor;
                    nightLights.SetActive(true);
                }
                directLight.intensity = i * 0.02f;

                i--;
            }
        }


        public void singleton()
        {
            if (instance == null)
                instance = this;
            else
                      DestroyImmediate(gameObject);
        }
    }
}
