// Stand-ins for the RCC car-controller asset (RCCCarControllerV2, RCCCarCamera, RCCCamManager,
// RCCUIController) and the ad plug-ins (GMHZ_Show, AdMobOn): the fields the scripts read and
// write, no physics and no ads. The host sets speed and poses; no ad is ever shown or loaded.
using UnityEngine;

public class RCCCarControllerV2 : MonoBehaviour
{
    public bool canControl = true;
    public bool engineRunning;
    public float engineTorque;
    public float brake;
    public float maxspeed = 100f;
    public float speed;
    public int currentGear;
    public bool changingGear;
    public bool automaticGear = true;
    public bool reverseGear;
    public bool diffLock;
    public float steerInput;
    public bool steeringWheelControl;
    public bool useAccelerometerForSteer;

    public void KillOrStartEngine()
    {
        engineRunning = !engineRunning;
    }
}

public class RCCCarCamera : MonoBehaviour
{
    public Transform playerCar;
    public float distance;
    public float height;
}

public class RCCCamManager : MonoBehaviour
{
    public Transform currentCabinaCamTransform;
    public Transform currentWheelCamTransform;
    public Transform currentUpCamTransform;
    public int cameraView;

    // Back to the default view behind the car.
    public void DefaultCamera()
    {
        cameraView = 0;
    }
}

public class RCCUIController : MonoBehaviour
{
    public bool pressing;
    public float input;
}

public class AdMobOn : MonoBehaviour
{
    public bool showInterstitialAd;
    public bool interstitialLoaded;
    public int showAdTimeout = 5;
}

namespace FUT
{
    public class GMHZ_Show
    {
        public static GMHZ_Show Instance = new GMHZ_Show();
        public bool show_on_timer;

        public void ShowNow()
        {
            Debug.Log("No ad is shown");
        }
    }
}
