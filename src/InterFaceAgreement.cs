/*
 * Shows agreement text from a help entry. When confirmed, it records acceptance in PlayerPrefs and
 * switches to the Downloader scene.
 */
using UnityEngine;


public class InterFaceAgreement : MonoBehaviour
{

    [SerializeField]
    private UILabel Label;

    private const int HELP_ID = 1000;

    private void onPressOk()
    {
        // PlayerPrefsに保存
        PlayerPrefs.SetInt( "Agreement.Value", 1 );
        // Written to disk before the scene switch.
        PlayerPrefs.Save();

        SceneLoader.instance.SendMessage("SwitchScene", "Downloader");
    }


    void Start ()
    {


        // 同意書情報取得
        var help_smalls = new MHelpSmall().getById(HELP_ID);

        Label.text = help_smalls.description;
        
        LoadingCardManager loadingCardManager = GameObject.Find("SceneLoader").GetComponent<LoadingCardManager>();
        loadingCardManager.PlayOutro();
    }

    void Update ()
    {

    }
}
