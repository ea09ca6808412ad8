/*
 * Awake finds the "Part1" and "Part2" children and adds each to the inherited items collection,
 * keyed by its transform, with its starting local position.
 */
using Torvotor.DrumsRealGame.Utils;
using UnityEngine;

namespace Torvotor.DrumsRealGame.Game.Levels
{
    public class Level3CrowdAnimation : CrowdBaseAnimation
    {
        Transform crowd1;
        Transform crowd2;

        private void Awake()
        {
            crowd1 = transform.Find("Part1");
            crowd2 = transform.Find("Part2");

            items.Add(crowd1, crowd1.transform.localPosition);
            items.Add(crowd2, crowd2.transform.localPosition);
        }
    }
}
