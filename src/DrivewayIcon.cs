/// <summary>
/// Names the five driveway icon kinds, from DeliveryMan through AngryHearse.
/// </summary>
public enum DrivewayIcon { DeliveryMan, Job, Payment, Limo, AngryHearse }
