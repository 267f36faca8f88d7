using UnityEngine;
using TMPro;

public class CountdownTimer_Mine : MonoBehaviour
{
    public TMP_Text countdownText;
    public float countdownTime = 10f;
    public float initialCountdownTime = 10f;
    public Animator animator;  
    public string COMBAT_Trigger_Name = "Combat"; 
    public string MINNING_Trigger_Name = "Minning"; 
    private bool hasTriggered = false;


    /// <summary>
    /// Restarts from initialCountdownTime each time the object is enabled, and may switch again. The
    /// opposite trigger is reset so an earlier one cannot fire.
    /// </summary>
    void OnEnable()
    {
        countdownTime = initialCountdownTime;
        hasTriggered = false;
        animator.SetTrigger(MINNING_Trigger_Name);
        animator.ResetTrigger(COMBAT_Trigger_Name);
    }
    private void Start()
    {
         animator.SetTrigger(MINNING_Trigger_Name);
        animator.ResetTrigger(COMBAT_Trigger_Name);
    }
    void Update()
    {
        if (countdownTime > 0)
        {
            countdownTime -= Time.deltaTime;
            // Ceil shows whole seconds rounded up, so 9.2 seconds left displays as 10.
            countdownText.text = Mathf.Ceil(countdownTime).ToString();
        }
        else
        {
            // The switch to combat fires once per enable. After that the count runs down again
            // without firing.
            if (!hasTriggered)
            {
                animator.SetTrigger(COMBAT_Trigger_Name);
                animator.ResetTrigger(MINNING_Trigger_Name);

                countdownTime = 10f; 
                hasTriggered = true;
            }
        }
    }
}
