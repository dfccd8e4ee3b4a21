/*
 * Drives a loading screen. Awake sets the localized label and a random tip, finds the slider and
 * starts the pool with all-zero arguments. Update fills the slider from the public schedule
 * counter, six per step. At 11 it starts loading NoviceTeaching2 once and maps load progress onto
 * the rest of the bar.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Loading2 : MonoBehaviour
{
    public static Loading2 instance;
    Slider Slider;
    public int schedule;
    int progress;
    AsyncOperation async;
    public Util_PoolLoading Util_PoolLoading;
    public Text Text;
    public bool Scene = true;

    void Awake()
    {
        instance = this;
        transform.Find("Text").GetComponent<Text>().text = LocalizationManager.Get("loading");
        Slider = transform.transform.Find("Slider").GetComponent<Slider>();
        // Random.Range with ints excludes the upper bound, so tips_1 through tips_9 are used.
        Text.text = LocalizationManager.Get("tips_" + Random.Range(1, 10));

        Util_PoolLoading.OnPoolAwake(0, 0, 0, 0, 0);
    }

    System.Collections.IEnumerator LoadScene()
    {
        async = SceneManager.LoadSceneAsync("NoviceTeaching2");
        yield return async;
    }

    void Update()
    {



        if (async != null)
        {
            // Maps load progress 0..1 onto 66..100. For example, progress 0.9 gives (int)(90 *
            // 0.34) = 30, so 96.
            Slider.value = (int)(async.progress * 100 * 0.34f) + 66;
        }
        else
        {
            // Schedule 11 gives 66, the same value the loading branch starts from.
            Slider.value = schedule * 6;
            if (schedule == 11 && Scene)
            {
                // Cleared before starting, so later frames with schedule still 11 don't start a
                // second load.
                Scene = false;
                StartCoroutine(LoadScene());
            }

        }
    }
}
