/*
 * Holds a list of RewardPart pieces for other code to read.
 */
using System.Collections.Generic;
using UnityEngine;

namespace letters.Scripts.Pages.Rewards
{
    public class RewardParts : MonoBehaviour
    {
        public List<RewardPart> Parts = new List<RewardPart>();
    }
}
