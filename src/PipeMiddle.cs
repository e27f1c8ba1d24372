/*
 * Adds one point when a collider on layer 3 enters this trigger while the bird is alive. Start
 * looks up the logic object and the player by their tags. The isAlive check stops pipes from
 * scoring after death, since Pipe keeps moving them.
 */
using UnityEngine;

public class PipeMiddle : MonoBehaviour
{
    public LogicScript logic;
    public Bird birb;

    void Start()
    {
        logic = GameObject.FindGameObjectWithTag("Logic").GetComponent<LogicScript>();
        birb = GameObject.FindGameObjectWithTag("Player").GetComponent<Bird>();
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.layer == 3 && birb.isAlive)
        {
            logic.AddScore(1);
        }
    }
}
