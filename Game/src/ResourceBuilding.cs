/*
 * Building subtype that records which resource type, Gold or Iron, it is.
 */
using UnityEngine;

public class ResourceBuilding : Building
{
    public ResourceType resourceType;

    public enum ResourceType
    {
        Gold,
        Iron
    }
}
