/*
 * Boot coroutine that starts user-data and ad setup together, waits until both report ready, logs
 * the user in and then loads the Main scene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using HyperCasual;
using HyperCasual.Ads;
using HyperCasual.User;


public class ApplicationInitializer : MonoBehaviour
{

    IEnumerator Start()
    {
        Input.multiTouchEnabled = false;

        SettingsObject<UserDataManager>.Instance.Init();
        SettingsObject<AdManager>.Instance.Init();

        yield return new WaitUntil(() => SettingsObject<UserDataManager>.Instance.IsInitialized);

        yield return new WaitUntil(() => SettingsObject<AdManager>.Instance.IsInitialized);

        // Login runs only after both waits have passed.
        SettingsObject<UserDataManager>.Instance.Login();

        SceneManager.LoadScene("Main");
    }
}
