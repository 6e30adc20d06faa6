// The engine's physics, in its plainest form: each released car (its controller enabled) moves
// along the path nodes at its own pace, facing its next node, with its rigidbody's velocity set to
// match, and gets OnTriggerEnter on reaching a node and OnTriggerExit on leaving it.
using System.Collections.Generic;
using UnityEngine;

public static class Driving
{
    /// <summary>
    /// Metres per second: the player's, and each bot's by name.
    /// </summary>
    public static float PlayerSpeed = 20f;
    public static Dictionary<string, float> BotSpeeds = new Dictionary<string, float> { { "Bot1", 17f }, { "Bot2", 18.5f }, { "Bot3", 19.5f } };

    class State
    {
        public int target;
        public Transform inside;
    }

    static Dictionary<GameObject, State> states = new Dictionary<GameObject, State>();

    public static void Step()
    {
        if (TrackPath.nodeList == null) { return; }
        List<GameObject> cars = new List<GameObject>(GameObject.FindGameObjectsWithTag("Bot"));
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        if (player != null) { cars.Add(player); }

        foreach (GameObject car in cars)
        {
            bool isPlayer = car == player;
            Behaviour controller = isPlayer ? (Behaviour)car.GetComponent<CarController>() : car.GetComponent<BotCarController>();
            Rigidbody body = car.GetComponent<Rigidbody>();
            if (!states.TryGetValue(car, out State state))
            {
                // The player starts just past node 0 and the bots before it.
                state = states[car] = new State { target = isPlayer ? 1 : 0 };
            }
            if (!controller.enabled)
            {
                body.velocity = Vector3.zero;
                continue;
            }

            float speed = isPlayer ? PlayerSpeed : BotSpeeds[car.name];
            Transform node = TrackPath.nodeList[state.target];
            Vector3 toNode = node.position - car.transform.position;
            car.transform.LookAt(node.position);
            float stepLength = System.Math.Min(speed * Time.fixedDeltaTime, toNode.magnitude);
            car.transform.position = car.transform.position + car.transform.forward * stepLength;
            body.velocity = car.transform.forward * speed;

            if (state.inside != null && Vector3.Distance(state.inside.position, car.transform.position) > GameScenes.NodeRadius)
            {
                car.SendMessage("OnTriggerExit", state.inside.GetComponent<Collider>());
                state.inside = null;
            }
            if (Vector3.Distance(node.position, car.transform.position) < GameScenes.NodeRadius)
            {
                state.inside = node;
                state.target = (state.target + 1) % TrackPath.nodeList.Count;
                car.SendMessage("OnTriggerEnter", node.GetComponent<Collider>());
            }
        }
    }

    /// <summary>
    /// Forgets the cars of an earlier race.
    /// </summary>
    public static void Clear()
    {
        states.Clear();
    }
}
