/*
 * Picks a child by weight when each run starts, by drawing an integer roll below the total weight
 * and subtracting weights in order until it goes negative, then ticks that child until the run
 * ends.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BHTree
{
    /// <summary>
    /// Picks child i with probability weight_i / total at the start of each run and ends with it.
    /// </summary>
    public class WeightedRandomSelector : CompositeNode
    {
        List<int> weights = new List<int>();
        Node chosen;

        public void addChild(Node child, int weight)
        {
            addChild(child);
            weights.Add(weight);
        }

        public override void OnStart()
        {
            int total = 0;
            foreach (int weight in weights)
            {
                total += weight;
            }
            int roll = Random.Range(0, total);
            for (int i = 0; i < children.Count; i++)
            {
                // Weights 3 and 1: rolls 0 to 2 pick the first child, roll 3 the second.
                roll -= weights[i];
                if (roll < 0)
                {
                    chosen = children[i];
                    break;
                }
            }
        }

        public override NodeState OnUpdate()
        {
            return chosen.Tick();
        }
    }
}
