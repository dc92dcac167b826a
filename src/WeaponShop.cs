/*
 * Runs a weapon shop screen that browses the guns array one entry at a time using index, showing
 * the price and the player's saved score. It keeps its state in PlayerPrefs: "Totalscore" is the
 * spendable score, "GunPurchased" is the index of the most recent purchase, and "EquipedWeapon" is
 * the equipped gun. The Next and Prev buttons move index and then call Scoring, which sets
 * requiredScore. buy and equipBtn then act on that value and on index, so Scoring must run before
 * buy. Gun 0 is free, and its buttons stay hidden.
 */
using UnityEngine;
using UnityEngine.UI;
public class WeaponShop : MonoBehaviour {
    public GameObject[] guns;
    public Button next;
    public Button prev;
    private int index;
    public Text CurrentScore;
    public Text RequiredScore;
    private float requiredScore;
    public Button[] Buy;
    public Button[] Lock;
    public Button[] UnLock;
    public Button[] equip;
    public Button[] equiped;
    public GameObject message;
    public AudioClip ClickBtn;

    // Use this for initialization
    void Start()
    {
        // Ownership and equip markers are restored from PlayerPrefs before the button images for
        // gun 0 are hidden.
        equipedGun();
        LockGun();
        CurrentScore.text = PlayerPrefs.GetFloat("Totalscore").ToString("0");
        index = 0;
        guns[0].SetActive(true);
        Buy[0].image.enabled = false;
        Lock[0].image.enabled = false;
        UnLock[0].image.enabled = false;
        equip[0].image.enabled = false;
        equiped[0].image.enabled = false;
        message.SetActive(false);
        prev.image.enabled = false;
        Scoring();
    }

    void Update()
    {


    }

    public void NextBtn()
    {
        Click();
        // The shop advances only when it is not on the last gun. With 5 guns at index 4, the else
        // branch runs instead and hides the Next button.
        if (index >= 0 && index < guns.Length - 1)
        {
            index++;
            message.SetActive(false);
            guns[index - 1].SetActive(false);
            Debug.Log("next" + index);
            guns[index].SetActive(true);
            prev.image.enabled = true;
        }
        else if (index <= guns.Length - 1)
        {
            next.image.enabled = false;
        }

        // Gun 0 is skipped here, so its equip buttons stay hidden.
        if (index == PlayerPrefs.GetInt("EquipedWeapon") && index != 0)
        {
            equiped[index].image.enabled = true;
        }
        else if (index != 0)
        {
            equiped[index].image.enabled = false;
            equip[index].image.enabled = true;
        }
        Scoring();
    }
    public void PrevBtn()
    {
        Click();
        // The previous gun is activated before index is decremented, so guns[index - 1] refers to
        // the new current gun.
        if (index > 0 && index <= guns.Length - 1)
        {
            next.image.enabled = true;
            message.SetActive(false);
            guns[index].SetActive(false);
            Debug.Log(index);
            guns[index - 1].SetActive(true);
            index--;

        }
        else if (index == 0)
        {
            prev.image.enabled = false;
            Buy[0].image.enabled = false;
            Lock[0].image.enabled = false;
            equip[0].image.enabled = false;
            equiped[0].image.enabled = false;
        }

        if (index == PlayerPrefs.GetInt("EquipedWeapon") && index != 0)
        {
            equiped[index].image.enabled = true;
        }
        else if (index != 0)
        {
            equiped[index].image.enabled = false;
            equip[index].image.enabled = true;
        }
        Scoring();

    }
    public void Scoring()
    {
        // At index 0, only the label changes, and requiredScore keeps the value it last had.
        if (index == 0)
        {
            RequiredScore.text = "Free";
        }
        if (index == 1)
        {
            requiredScore = 5000;
            RequiredScore.text = requiredScore.ToString();
        }
        else if (index == 2)
        {
            requiredScore = 7000;
            RequiredScore.text = requiredScore.ToString();
        }
        else if (index == 3)
        {
            requiredScore = 10000;
            RequiredScore.text = requiredScore.ToString();
        }
        else if (index == 4)
        {
            requiredScore = 5000;
            RequiredScore.text = requiredScore.ToString();
        }

    }
    public void buy()
    {
        Click();
        // For example, with a Totalscore of 8000 at index 2 (price 7000), the purchase goes
        // through and leaves 1000. With 6000, the "not enough" message is shown instead.
        if (requiredScore <= PlayerPrefs.GetFloat("Totalscore"))
        {
            // Only the latest purchased index is stored, and LockGun counts every gun from 1 up to
            // that index as owned.
            PlayerPrefs.SetInt("GunPurchased", index);
            PlayerPrefs.SetFloat("Totalscore", PlayerPrefs.GetFloat("Totalscore") - requiredScore);
            RequiredScore.text = "0";
            CurrentScore.text = PlayerPrefs.GetFloat("Totalscore").ToString("0");

            Buy[PlayerPrefs.GetInt("GunPurchased")].image.enabled = false;
            equip[PlayerPrefs.GetInt("GunPurchased")].image.enabled = true;
            UnLock[PlayerPrefs.GetInt("GunPurchased")].image.enabled = true;
            LockGun();
        }
        else
        {
            message.SetActive(true);
        }

    }
    public void LockGun()
    {
        // The loop starts at 1 because gun 0 is free. If GunPurchased is 3, guns 1 to 3 show as
        // unlocked.
        for (int i = 1; i <= PlayerPrefs.GetInt("GunPurchased"); i++)
        {
            Lock[i].image.enabled = false;
            UnLock[i].image.enabled = true;
            Buy[i].image.enabled = false;
        }
    }
    public void equipBtn()
    {
        Click();
        PlayerPrefs.SetInt("EquipedWeapon", index);
        Debug.Log(PlayerPrefs.GetInt("EquipedWeapon"));
        equip[index].image.enabled = false;
        equipedGun();
    }
    /// <summary>
    /// The equip button is hidden and the equipped marker is shown for the gun saved in
    /// PlayerPrefs, which may not be the gun currently displayed.
    /// </summary>
    public void equipedGun()
    {
        Click();
        equip[PlayerPrefs.GetInt("EquipedWeapon")].image.enabled = false;
        equiped[PlayerPrefs.GetInt("EquipedWeapon")].image.enabled = true;
    }
    private void Click()
    {
        // A sound plays only when the "Sound" preference is exactly 1.
        if (PlayerPrefs.GetInt("Sound") == 1)
        {
            AudioSource.PlayClipAtPoint(ClickBtn, transform.position);
        }
    }
}
