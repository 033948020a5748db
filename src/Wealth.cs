/// <summary>
/// Wealth levels run POOR to PRESIDENT as zero to five; ANY is -1.
/// </summary>
public enum Wealth {POOR, AVERAGE, RICH, MAYOR, FAMOUS, PRESIDENT, ANY = -1 }
