/*
 * Spawns a grid of cubes centred on the spawner, gives each cube a health bar, and moves the whole
 * grid around a circle while changing one random bar's health in every Update. Start creates the
 * cubes first, then initialises the controller and registers the bars in the same x-then-y order.
 * As a result, cubes, positions and healthbars are parallel lists that share one index.
 * AddHealthbar and RemoveRandomHealthbar keep all three lists in step.
 */
using System.Collections.Generic;
using GimmeInstancedHealthBars.Runtime;
using UnityEngine;

namespace GimmeInstancedHealthBars.Samples
{
    public class CubeSpawner : MonoBehaviour
    {
        private List<GameObject> cubes = new();
        private List<HealthbarData> healthbars = new();
        /// <summary>
        /// Each cube's grid position without the circular offset, so Update can add a freshly
        /// rotated offset to it.
        /// </summary>
        private List<Vector3> positions = new();
        public float angularSpeed;
        public float radius;
        public float cubeDistance;
        public float y;
        public int cubesX;
        public int cubesY;

        public HealthbarController controller;
        public Material instancedCubeMaterial;

        private float currentAngle;

        private void AddHealthbar(int x, int y)
        {
            var offset = new Vector3(0, 0, radius);
            // The index is centred on zero. For example, with cubesX = 3 and cubeDistance = 2, x =
            // 0 gives (0 - 1) * 2 = -2 and x = 2 gives +2.
            var cposX = (x - (cubesX - 1) * 0.5f) * cubeDistance;
            var cposY = (y - (cubesY - 1) * 0.5f) * cubeDistance;
            var newGO = GameObject.CreatePrimitive(PrimitiveType.Cube);
            newGO.GetComponent<Renderer>().material = instancedCubeMaterial;
            Destroy(newGO.GetComponent<BoxCollider>());
            newGO.transform.parent = transform;
            var position = new Vector3(cposX, this.y, cposY) + offset;
            newGO.transform.position = position;
            // The position is stored with the offset taken back out, which matches what Start
            // stores.
            positions.Add(position - offset);
            cubes.Add(newGO);

            var data = new HealthbarData
            {
                attachedObject = newGO.transform,
                currentHealth = 50f,
                maxHealth = 100f,
                profileID = Random.Range(0, controller.profiles.Count),
                offset = Vector3.up * 2f
            };
            // The data is added to the list only after the ref call, so any fields the controller
            // writes through ref are kept in the stored entry.
            controller.AddHealthbar(ref data);
            healthbars.Add(data);
        }

        private void RemoveRandomHealthbar()
        {
            var randomIndex = Random.Range(0, healthbars.Count);

            // The entry is read before any RemoveAt call, because each removal shifts later
            // indices down.
            var data = healthbars[randomIndex];

            Destroy(cubes[randomIndex]);
            cubes.RemoveAt(randomIndex);
            positions.RemoveAt(randomIndex);
            healthbars.RemoveAt(randomIndex);
            // The controller is handed the same stored entry that was returned by AddHealthbar.
            controller.RemoveHealthbar(data);
        }

        private void Start()
        {
            var offset = new Vector3(0, 0, radius);
            for (var x = 0; x < cubesX; x++)
            for (var y = 0; y < cubesY; y++)
            {
                var cposX = (x - (cubesX - 1) * 0.5f) * cubeDistance;
                var cposY = (y - (cubesY - 1) * 0.5f) * cubeDistance;
                var newGO = GameObject.CreatePrimitive(PrimitiveType.Cube);
                newGO.GetComponent<Renderer>().material = instancedCubeMaterial;
                Destroy(newGO.GetComponent<BoxCollider>());
                newGO.transform.parent = transform;
                var position = new Vector3(cposX, this.y, cposY) + offset;
                newGO.transform.position = position;
                positions.Add(position - offset);
                cubes.Add(newGO);
            }

            
            if (controller != null)
            {
                controller.Init();
                for (var x = 0; x < cubesX; x++)
                for (var y = 0; y < cubesY; y++)
                {
                    // This matches the order in which the first loop added cubes. For example,
                    // with cubesY = 4, x = 1 and y = 2 gives 1 * 4 + 2 = 6.
                    var cubeIndex = x * cubesY + y;
                    var cube = cubes[cubeIndex];

                    var data = new HealthbarData
                    {
                        attachedObject = cube.transform,
                        currentHealth = 22f,
                        maxHealth = 100f,
                        profileID = Random.Range(0, controller.profiles.Count),
                        offset = Vector3.up * 2f
                    };
                    controller.AddHealthbar(ref data);
                    healthbars.Add(data);
                }
            }
        }

        void Update()
        {
            currentAngle += angularSpeed * Time.deltaTime; // Increment the current angle by the angular speed multiplied by the elapsed time
            // At angle 0 this equals the (0, 0, radius) offset used when spawning, so the grid
            // circles around its starting layout.
            var offset = new Vector3(Mathf.Sin(currentAngle), 0, Mathf.Cos(currentAngle)) * radius; // Calculate the offset based on the current angle, radius, and angular speed
            for (var i = 0; i < cubes.Count; i++)
            {
                var cube = cubes[i];
                var pos = positions[i];
                cube.transform.position = pos + offset;
            }

            Random.Range(0, cubesX);
            Random.Range(0, cubesY);

            // Only one randomly chosen bar changes per Update.
            var healthbar = healthbars[Random.Range(0, healthbars.Count)];
            var newHealth = Random.Range(0, 100f);
            // The transition runs from the old stored health to the new value, and the controller
            // receives it before currentHealth is overwritten.
            healthbar.CreateSimpleTransition(healthbar.currentHealth, newHealth);
            controller.UpdateHealthbar(healthbar);
            healthbar.currentHealth = newHealth;
            
        }
    }
}
