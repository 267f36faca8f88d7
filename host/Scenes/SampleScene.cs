// The health-bar library's sample scene: a camera, a HealthbarController with two plain profiles, and the CubeSpawner
// whose orbiting cubes carry random bars.
using GimmeInstancedHealthBars.Runtime;
using GimmeInstancedHealthBars.Samples;
using UnityEngine;
using static Build;

public static class SampleScene
{
    public static void Build()
    {
        var cam = Common.CameraAndEvents(false);
        var hc = Common.HealthBars(Obj("Healthbars"), cam.GetComponent<Camera>(), "Green", Color.green);
        Common.AddProfile(hc, "Red", Color.red);
        var spawner = Obj("CubeSpawner", null, typeof(CubeSpawner)).GetComponent<CubeSpawner>();
        spawner.controller = hc;
        spawner.instancedCubeMaterial = new Material(Shader.Find("InstancedCube")) { name = "InstancedCube" };
        spawner.angularSpeed = 0.5f;
        spawner.radius = 5;
        spawner.cubeDistance = 2;
        spawner.cubesX = 3;
        spawner.cubesY = 2;
    }
}
