/*
 * Bottom bar that opens the pause panel, restarts the hit particle effect, and animates a
 * magic-tool fill bar that other code feeds through magicToolProgressFillAmountAdd.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBottom : MonoBehaviour
{
    public UIPause pauseUI;

    public GameObject effectCenter;

    public ParticleSystem effectChargeHit;

    public float fxRotateSpeed = 360;

    private Button btnPause;
    public Image imageMagicToolProgress;

    public float magicToolProgressFillAmountAdd = 0;

    void Awake()
    {
        btnPause = transform.Find("Content/ButtonPause").GetComponent<Button>();
        btnPause.onClick.AddListener(OnPause);
    }

    void OnPause()
    {
        pauseUI.Show();
    }


    void Start () {
        imageMagicToolProgress.fillClockwise = true;
        effectCenter.gameObject.SetActive(false);
    }

    public void OnHit()
    {
        effectChargeHit.Stop();
        effectChargeHit.Play();
    }

    void Update ()
    {
        if(magicToolProgressFillAmountAdd > 0)
        {
            if (!effectCenter.gameObject.activeSelf)
            {
                effectCenter.gameObject.SetActive(true);
            }
            // The fill grows by 1 per second of game time and the same amount is taken from the
            // pending total, so at 60 fps a pending 0.5 drains in about 30 frames. A full bar
            // wraps back to 0, and the last frame can overshoot the pending amount.
            float addProgress = Time.deltaTime;
            imageMagicToolProgress.fillAmount += addProgress;
            effectCenter.transform.Rotate(new Vector3(0, 0, 1), -fxRotateSpeed * Time.deltaTime);
            magicToolProgressFillAmountAdd -= addProgress;
            
            if (imageMagicToolProgress.fillAmount >= 1)
            {
                imageMagicToolProgress.fillAmount = 0;
            }
        }
    }
}
