using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows one player's ammo and health and follows that player on screen; updates are ignored until
/// Attach sets a target. Ammo shows the first quantityLeft bullet images, so 3 rounds with 5 images
/// shows images 0 to 2.
/// </summary>
public class PlayerHud : MonoBehaviour
{

    public Image[] bulletImages;
    public Image hpBarFill;
    PlayerController target = null;
    bool flashing = false;

    public void Attach(PlayerController p)
    {
        target = p; 
    }

    public void UpdateAmmoHud(int quantityLeft)
    {
        if (!target)
            return;
        for (int i = 0; i < bulletImages.Length; i++)
        {
            bulletImages[i].gameObject.SetActive(i < quantityLeft);
        }
    }

    public void UpdateHealthHud(float fill)
    {
        if (!target)
            return;

            hpBarFill.fillAmount = fill;
    }

    /// <summary>
    /// Tweens each bullet image's parent from white to red and back, 0.15 s each way. The flashing
    /// flag blocks a new flash from starting during that time.
    /// </summary>
    public void FlashEmptyAmmo()
    {
        if (flashing)
        {
            return;
        }
        
        flashing = true;
        for (int i = 0; i < bulletImages.Length; i++)
        {
            Image image = bulletImages[i].gameObject.transform.parent.GetComponent<Image>();
            LeanTween.value(image.gameObject, (c) => { image.color = c; }, Color.white, Color.red, .15f).setOnComplete(() => {
                LeanTween.value(image.gameObject, (c) => { image.color = c; }, Color.red, Color.white, .15f).setOnComplete(() => {
                    flashing = false;
                });
            });


        }
    }

    // Update is called once per frame
    void Update()
    {

        // Copies the player's position every frame once attached.
        if (target)        
        this.transform.position = target.transform.position;

    }
}
