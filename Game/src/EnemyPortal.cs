/*
 * Gives each portal an on-screen wave icon. Awake creates a WaveIconFollower under a fixed child
 * of the canvas tagged MainGamePlayCanvas, points it at this portal and that canvas, and passes on
 * the portal index. Start then hands the icon to WaveManager.
 */
using UnityEngine;

public class EnemyPortal : MonoBehaviour
{
    [SerializeField] private WaveIconFollower portalUIPrefab;  // Assign in inspector

    [SerializeField]
    private int portalIndex = -1;

    private WaveIconFollower myWaveIcon;

    private void Awake()
    {
        RectTransform canvasRect = GameObject.FindWithTag("MainGamePlayCanvas").GetComponent<RectTransform>();

        myWaveIcon = Instantiate(portalUIPrefab, canvasRect.transform.GetChild(0).GetChild(2));
        myWaveIcon.portal = transform;
        myWaveIcon.canvasRect = canvasRect;

        myWaveIcon.SetPortalIndex(portalIndex);
    }

    void Start()
    {
        WaveManager.instance.SetIncomingWave(myWaveIcon);
    }

    public WaveIconFollower GetMyIconFollower()
    {
        return myWaveIcon;
    }
}
