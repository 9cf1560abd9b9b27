/// <summary>
/// Handler signature taking two doubles, a distance and then an angle.
/// </summary>
internal delegate void ZoomHandler(double fDistance, double fAngle);
