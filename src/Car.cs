/*
 * Keeps the shared car prefab pools and the car queue, picks a random prefab by job type, and
 * spawns it at the start of a path. InitializeStatics must run before RandomCar or SpawnCar,
 * because both read the static fields it sets. Each spawned car is given its path, the NPC it will
 * place and where, and is then handed to the car queue.
 */
using System;
using UnityEngine;

[AddComponentMenu("Scripts/Car")]
public class Car : MonoBehaviour
{
    public static CarController[] poorCars;
    public static CarController[] averageCars;
    public static CarController[] richCars;
    public static CarController[] sRichCars;
    public static CarQueue carQueue;


    public static CarController RandomCar(int jobType)
    {
        // Job types 0 to 3 pick from poorCars, averageCars, richCars and sRichCars in that order;
        // any other value falls back to the average pool.
        switch (jobType)
        {
            case 0:
                return poorCars[Randomx.Index(poorCars.Length)];
            case 1:
                return averageCars[Randomx.Index(averageCars.Length)];
            case 2:
                return richCars[Randomx.Index(richCars.Length)];
            case 3:
                return sRichCars[Randomx.Index(sRichCars.Length)];
            default:
                return averageCars[Randomx.Index(averageCars.Length)];
        }
    }

    public static void InitializeStatics(CarController[] poorCars, CarController[] averageCars,
        CarController[] richCars, CarController[] sRichCars, CarQueue carQueue)
    {
        Car.poorCars = poorCars;
        Car.averageCars = averageCars;
        Car.richCars = richCars;
        Car.sRichCars = sRichCars;
        Car.carQueue = carQueue;
    }

    public static CarController SpawnCar(CarController car, CarPath carPath, SquareItemType npc,
        IntVector2 npcLocation)
    {
        // The car appears at the first path node, nudged 0.01 units along negative world z, and
        // faces that node's rotation.
        CarController theCar =
            UnityEngine.Object.Instantiate(car, carPath.path[0].transform.position - Vector3.forward*.01f,
                carPath.path[0].transform.rotation) as CarController;
        theCar.carPath = carPath;
        theCar.spawningNPC = npc;
        theCar.spawnLocation = npcLocation;
        carQueue.AddCar(theCar);
        return theCar;
    }
}
