/*
 * When an object tagged Player enters this trigger, it spawns one enemy at the trigger's position
 * plus PositionOffset and then destroys itself.
 */
using UnityEngine;

public class EnemySpawnTrigger : MonoBehaviour
{
    public UI_Button.UIButtonType TargetButtonType;
    public Vector2 PositionOffset = Vector2.zero;
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.gameObject.tag == "Player")
        {
            EnemySpawner.Instance.SpawnEnemy(TargetButtonType, true, new Vector2(transform.position.x, transform.position.y) + PositionOffset);
            Destroy(gameObject);
        }
    }
}
