/*
 * Runs a monster that jumps between preset spots near the player and attacks when it is looked at
 * or touched for too long. In each Update before an attack, Detection counts down a look timer
 * while the player's ray hits the monster's collider. Move then teleports the monster to the
 * nearest spot outside the camera view whenever it cannot see the player from its current spot,
 * and the monster may turn toward the player. Looking too long, touching too long, or being hit by
 * an item with wasHold set calls Attack. Attack runs one coroutine that stops the player, dashes,
 * plays the jumpscare, distorts the CRT effect, fades out and loads sceneToLoad. While the player
 * looks, a second coroutine flashes random warning messages on a canvas.
 */
using UnityEngine;
using TMPro;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using BrewedInk.CRT;

public class MonsterAI : MonoBehaviour
{
    [Header("Monster")]
    [SerializeField] private Transform monster;
    [SerializeField] private Animator animator;
    [SerializeField] private Collider monsterCollider;
    /// <summary>
    /// Set once by Attack and never cleared here; it halts Update and blocks further attacks until
    /// a scene loads.
    /// </summary>
    private bool attacking;

    [Space(15)]
    [SerializeField] private string sceneToLoad = "House";

    [SerializeField] private float minDistanceFromPlayer = 2f;

    [Header("Transforms")]
    [SerializeField] private MonsterPos[] transforms;

    [System.Serializable]
    public class MonsterPos
    {
        public Transform transform;
        public string animation = "Idle";
        public bool lookAtPlayer = true;
    }

    private MonsterPos currentTransform;

    public float animationDuration = 0.5f;

    [Header("Canvas")]
    [SerializeField] private Canvas canvas;
    public TMP_Text[] warningTexts;
    public string[] messages = { "Ignore", "Don't look", "Pretend it's not there"};
    public RectTransform canvasRect;
    private Coroutine warningCoroutine;

    [Header("Settings")]
    [SerializeField] private float lookToleranceTime = 2f;
    private float lookToleranceTimer;
    /// <summary>
    /// The look timer refills only after the player has looked away for lookToleranceResetTime.
    /// With 2 and 1 seconds, looking for 1.5 s, looking away for 0.5 s and then looking back leaves
    /// just 0.5 s before the attack.
    /// </summary>
    [SerializeField] private float lookToleranceResetTime = 1f;
    private float lookToleranceResetTimer;
    [SerializeField] private float touchToleranceTime = 2f;
    private float touchToleranceTimer;

    [Header("Audio")]
    [SerializeField] private string lookMonsterSound = "Tense Violin";
    [SerializeField] private string jumpscareSound = "Jumpscare";

    [Space(15)]
    [SerializeField] private float lookAtSpeed = 5f;

    private void Start()
    {
        if (monster == null)
        {
            monster = transform;
        }

        if (animator == null)
        {
            animator = GetComponent<Animator>();
        }

        if (monsterCollider == null)
        {
            monsterCollider = GetComponent<Collider>();
        }

        lookToleranceTimer = lookToleranceTime;
        lookToleranceResetTimer = lookToleranceResetTime;
        touchToleranceTimer = touchToleranceTime;
    }

    private void Update()
    {
        if (attacking)
        {
            return;
        }

        Detection();
        Move();

        if (currentTransform != null && currentTransform.lookAtPlayer)
        {
            Vector3 targetDirection = Player.Controller.transform.position - monster.position;
            targetDirection.y = 0f;

            // The direction is flattened to the ground plane so the monster turns only around Y. A
            // zero vector is skipped because LookRotation cannot use it.
            if (targetDirection != Vector3.zero)
            {
                Quaternion targetRotation = Quaternion.LookRotation(targetDirection);
                transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime * lookAtSpeed);
            }
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.collider.TryGetComponent(out Item item))
        {
            // Only items flagged wasHold trigger the attack; other objects that bump the monster
            // do nothing.
            if (item.wasHold)
            {
                Attack();
            }
        }
    }

    private void OnCollisionStay(Collision collision)
    {
        if (collision.collider.gameObject.tag == "Player")
        {
            // Contact time adds up over frames and resets on exit, so the player must stay
            // touching for touchToleranceTime without a break.
            touchToleranceTimer -= Time.deltaTime;
            if (touchToleranceTimer <= 0)
            {
                Attack();
            }
        }
    }

    private void OnCollisionExit(Collision collision)
    {
        if (collision.collider.gameObject.tag == "Player")
        {
            touchToleranceTimer = touchToleranceTime;
        }
    }

    private void Detection()
    {
        if (PlayerRaycast.Instance.DetectWithRaycast(monsterCollider, 10000f))
        {
            if (lookToleranceTimer > 0)
            {
                AudioManager.Instance.PlaySoundLooped(lookMonsterSound, this);

                // Started once per look. FinishWarningAnimation clears the handle, so the next
                // look starts a fresh run with new messages.
                if (warningCoroutine == null)
                {
                    warningCoroutine = StartCoroutine(WarningAnimation());
                }

                lookToleranceTimer -= Time.deltaTime;
                lookToleranceResetTimer = lookToleranceResetTime;
            }
            else
            {
                AudioManager.Instance.StopSound(lookMonsterSound, this);
                Attack();

                FinishWarningAnimation();
            }
        }
        else
        {
            // Away-time counts down first, and the look timer refills only once it reaches zero;
            // each frame spent looking sets it back to full.
            if (lookToleranceResetTimer > 0)
            {
                lookToleranceResetTimer -= Time.deltaTime;
            }
            else
            {
                lookToleranceTimer = lookToleranceTime;
            }

            FinishWarningAnimation();

            AudioManager.Instance.StopSound(lookMonsterSound, this);
        }
    }

    private void Attack()
    {
        // One attack per monster: contact or a held item during the attack starts no other.
        if (attacking)
        {
            return;
        }

        attacking = true;
        StartCoroutine(AttackAnimation());
    }

    private IEnumerator AttackAnimation()
    {
        PauseMenu.Instance.disablePause = true;
        Player.StopMovement(true, this);
        Transform target = Player.Controller.transform;
        if (target == null)
        {
            Debug.LogError("There is no player component in the scene.");
            yield break;
        }

        // The target is captured once at the monster's height, so the dash aims at where the
        // player stood when the attack began. At 30 units per second the loop ends within 1 unit,
        // so from 12 units away the dash takes about 11/30, or 0.37 s.
        Vector3 targetPosition = new Vector3(target.position.x, monster.position.y, target.position.z);

        Vector2 target2d = new Vector2(targetPosition.x, targetPosition.z);
        Vector2 monster2d = new Vector2(monster.position.x, monster.position.z);
        AudioManager.Instance.PlaySound(jumpscareSound, 0);

        while (Vector2.Distance(target2d, monster2d) > 1f)
        {
            monster.position = Vector3.MoveTowards(monster.position, targetPosition, 30f * Time.deltaTime);

            target2d = new Vector2(targetPosition.x, targetPosition.z);
            monster2d = new Vector2(monster.position.x, monster.position.z);

            yield return null;
        }

        animator.Play("Jumpscare");

        // Each frame moves the CRT values by a fraction of 10 × deltaTime toward their targets,
        // about a sixth per frame at 60 fps, so they settle well before the 5 seconds end. The int
        // cast truncates the channel counts.
        float time = 5f;
        while (time > 0)
        {
            time -= Time.deltaTime;

            CRTCameraBehaviour crt = FindObjectOfType<CRTCameraBehaviour>();
            crt.data.colorScans.greenChannelMultiplier = Mathf.Lerp(crt.data.colorScans.greenChannelMultiplier, 0f, 10f * Time.deltaTime);
            crt.data.colorScans.redBlueChannelMultiplier = Mathf.Lerp(crt.data.colorScans.redBlueChannelMultiplier, 0.5f, 10f * Time.deltaTime);
            crt.data.maxColorChannels.red = (int)Mathf.Lerp(crt.data.maxColorChannels.red, 5, 10f * Time.deltaTime);
            crt.data.maxColorChannels.green = (int)Mathf.Lerp(crt.data.maxColorChannels.green, 5, 10f * Time.deltaTime);
            crt.data.vignette = Mathf.Lerp(crt.data.vignette, 1, 10f * Time.deltaTime);
            yield return null;
        }

        FadeScreen.FadeToBlack();

        yield return new WaitForSeconds(3f);

        Debug.Log("Yuo ar ded.");

        SceneManager.LoadScene(sceneToLoad);
    }

    private void Move()
    {
        if (currentTransform == null || !IsPlayerDetected(currentTransform.transform))
        {
            // Takes the nearest spot; while its collider is inside the camera frustum, the spot is
            // excluded and the next nearest is taken, so the monster never moves into the player's
            // view.
            List<Transform> spotsInView = new List<Transform>();
            MonsterPos targetTransform = NearestTransform(spotsInView);
            while (targetTransform != null && PlayerRaycast.Instance.DetectWithCameraFrustum(targetTransform.transform.GetComponent<Collider>(), 1000f))
            {
                spotsInView.Add(targetTransform.transform);
                targetTransform = NearestTransform(spotsInView);
            }

            // With no spot left, the monster stays where it is.
            if (targetTransform == null)
            {
                return;
            }

            currentTransform = targetTransform;
            monster.position = currentTransform.transform.position;
            monster.rotation = currentTransform.transform.rotation;
            animator.Play(targetTransform.animation);
        }
    }

    private bool IsPlayerDetected(Transform origin)
    {
        if (origin == null)
        {
            return false;
        }

        // Casts up to 50 rays toward the player, from 0 to 4.9 units above the spot in 0.1 steps.
        // Only the first collider each ray hits counts, so the player must be visible without
        // anything in between from at least one height.
        for (int i = 0; i < 50; i++)
        {
            Vector3 rayOrigin = new Vector3(origin.position.x, origin.position.y + i * 0.1f, origin.position.z);

            Vector3 direction = Player.Controller.transform.position - rayOrigin;

            if (Physics.Raycast(new Ray(rayOrigin, direction), out RaycastHit hit))
            {
                if (hit.collider.tag == "Player")
                {
                    return true;
                }
            }
        }

        return false;
    }

    private MonsterPos NearestTransform(List<Transform> exceptions)
    {
        // Picks the closest spot not in exceptions that lies farther than minDistanceFromPlayer
        // and nearer than 1000. With a minimum of 2 and spots at 1.5, 4 and 7, it returns the spot
        // at 4; if that is excluded it returns the one at 7, and after that null.
        float nearestDistance = 1000;
        MonsterPos nearestTransform = null;
        foreach (MonsterPos spot in transforms)
        {
            if (!exceptions.Contains(spot.transform))
            {
                float distance = Vector3.Distance(Player.Controller.transform.position, spot.transform.position);
                if (distance < nearestDistance)
                {
                    if (distance > minDistanceFromPlayer)
                    {
                        nearestDistance = distance;
                        nearestTransform = spot;
                    }
                }
            }
        }

        if (nearestTransform == null)
        {
            Debug.LogError("There is no transform near the player in the transforms given.");
        }

        return nearestTransform;
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        foreach (MonsterPos spot in transforms)
        {
            // The sphere marks the radius inside which the player makes this spot ineligible.
            Gizmos.DrawWireSphere(spot.transform.position, minDistanceFromPlayer);
        }
    }

    // Warning animation
    private void FinishWarningAnimation()
    {
        // Runs every frame the monster is not looked at; with no coroutine running it only hides
        // the canvas.
        if (warningCoroutine != null)
        {
            StopCoroutine(warningCoroutine);
        }

        warningCoroutine = null;
        canvas.enabled = false;
    }

    private IEnumerator WarningAnimation()
    {
        canvas.enabled = true;

        Dictionary<TMP_Text, string> pairs = new Dictionary<TMP_Text, string>();

        for (int i = 0; i < warningTexts.Length; i++)
        {
            // The int overload of Random.Range excludes the maximum, so any index from 0 to
            // messages.Length - 1 can be picked.
            string randomMessage = messages[Random.Range(0, messages.Length)];

            warningTexts[i].text = randomMessage;

            warningTexts[i].color = Color.red;
            warningTexts[i].transform.localScale = Vector3.one;

            pairs.Add(warningTexts[i], randomMessage);
        }

        while (true)
        {
            foreach (TMP_Text text in pairs.Keys)
            {
                // Subtracting half the size centres the range, so a rect 800 wide gives x from
                // -400 to 400.
                Vector2 randomPos = new Vector2(Random.Range(0, canvasRect.rect.width) - (canvasRect.rect.width / 2),
                    Random.Range(0, canvasRect.rect.height) - (canvasRect.rect.height / 2));

                text.rectTransform.anchoredPosition = randomPos;

                float randomScale = Random.Range(0.8f, 1.5f);
                text.transform.localScale = Vector3.one * randomScale;

                float randomAlpha = Random.Range(0.5f, 1f);
                text.color = new Color(1f, 0f, 0f, randomAlpha);
            }

            // Reshuffles every 0.05 s, about 20 times a second, until FinishWarningAnimation stops
            // it.
            yield return new WaitForSeconds(0.05f);
        }
    }
}
