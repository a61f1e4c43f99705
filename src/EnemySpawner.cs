/*
 * Creates enemies from EnemyPrefab and aims each one at a healthy UI_Button. Update counts down a
 * timer, and when it runs out it spawns an enemy near the spawner for a random healthy button of
 * TargetButtonType. It then resets the timer. Pressing Q and SpawnEnemy, which triggers call with
 * a fixed position, create enemies on demand. Difficulty rises with play time, and AdjustSpawnRate
 * turns it into the spawn interval every frame. Instance is set in Awake and cleared in OnDestroy.
 */
using UnityEngine;

public class EnemySpawner : MonoBehaviour
{
    public static EnemySpawner Instance;
    public GameObject EnemyPrefab;
    public enum Difficulty
    {
        Easy,
        Normal,
        Hard,
    }
    public Difficulty SpawnerDifficulty = Difficulty.Easy;

    void Awake()
    {
        Instance = this;
    }
    void OnDestroy()
    {
        Instance = null;
    }
    /// <summary>
    /// Start copies 100 into the timer before AdjustSpawnRate first runs, so the first automatic
    /// spawn comes after 100 seconds; later resets use 60, 30 or 25.
    /// </summary>
    private float SpawnInterval = 100.0f;
    private float timerTillSpawnNextOne = 6.0f;

    [Header("Debug Features, Press Q to generate an enemy")]
    [SerializeField]
    public UI_Button.UIButtonType TargetButtonType = UI_Button.UIButtonType.Heart;

    void Start()
    {
        timerTillSpawnNextOne = SpawnInterval;
    }

    // Update is called once per frame
    void Update()
    {
        AdjustSpawnRate();
        if (Input.GetKeyDown(KeyCode.Q))
            SpawnEnemy(TargetButtonType, false, Vector2.zero);
        timerTillSpawnNextOne -= Time.deltaTime;
        // If no healthy button is found, the timer is not reset and the check repeats every frame
        // until one appears.
        if (timerTillSpawnNextOne <= 0)
        {
            UI_Button t = GameManager.Instance.Get_AvailableUI(TargetButtonType, UI_Button.UIButtonState.Healthy, true);

            if (t != null)
            {
                // The x offset ranges from -2 to 6, so more enemies appear to the right of the
                // spawner.
                float offset_x = UnityEngine.Random.Range(-2.0f, 6.0f);
                GameObject clone = Instantiate(EnemyPrefab, new Vector3(transform.position.x + offset_x, transform.position.y,0), Quaternion.identity);
                // For these three button types the player menu button becomes the enemy's fallback
                // target.
                if (t.ButtonType == UI_Button.UIButtonType.Jump || t.ButtonType == UI_Button.UIButtonType.ReverseControl || t.ButtonType == UI_Button.UIButtonType.Speed)
                    clone.GetComponent<Enemy>().Set_ChaseTarget(t, 0.2f, GameManager.Instance.Player_Menu_Button);
                else
                    clone.GetComponent<Enemy>().Set_ChaseTarget(t, 0.2f);

                timerTillSpawnNextOne = SpawnInterval;
            }
        }
        // After 60 seconds difficulty is Normal, and after 180 it is Hard; the Hard check comes
        // second, so it wins once both hold.
        if (Time.time > 60) { SpawnerDifficulty = Difficulty.Normal; }
        if (Time.time > 180) { SpawnerDifficulty = Difficulty.Hard; }
    }


    /// <summary>
    /// Spawns nothing when no healthy button of the type exists; _pos is used only when
    /// _customized_pos is true.
    /// </summary>
    public void SpawnEnemy(UI_Button.UIButtonType _targettype, bool _customized_pos, Vector2 _pos)
    {
        UI_Button t = GameManager.Instance.Get_AvailableUI(_targettype, UI_Button.UIButtonState.Healthy, true);

        if (t != null)
        {
            Vector2 spawn_pos = Vector2.zero;
            if (_customized_pos) spawn_pos = _pos;
            else
            {
                float offset_x = UnityEngine.Random.Range(-2.0f, 6.0f);

                spawn_pos = new Vector2(offset_x + transform.position.x, transform.position.y);
            }

            GameObject clone = Instantiate(EnemyPrefab, new Vector3(spawn_pos.x, spawn_pos.y,0), Quaternion.identity);

            if (t.ButtonType == UI_Button.UIButtonType.Jump || t.ButtonType == UI_Button.UIButtonType.ReverseControl || t.ButtonType == UI_Button.UIButtonType.Speed)
                clone.GetComponent<Enemy>().Set_ChaseTarget(t, 0.2f, GameManager.Instance.Player_Menu_Button);
            else
                clone.GetComponent<Enemy>().Set_ChaseTarget(t, 0.2f);



        }
    }


    void AdjustSpawnRate()
    {
        switch (SpawnerDifficulty)
        {
            case Difficulty.Normal:
                SpawnInterval = 30f;
                break;
            case Difficulty.Hard:
                SpawnInterval = 25f;
                break;
            default:
                // Easy and any other value give 60 seconds.
                SpawnInterval = 60;
                break;
        }
    }
}
