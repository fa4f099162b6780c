/*
 * Serializable item that carries only one X/Y spawn coordinate pair.
 */
using System;
namespace Assets.Scripts.Match3
{
    [Serializable]
    public class DeliveryItem
    {
        public CoordinatsPair SpawnPoint;
    }
}
