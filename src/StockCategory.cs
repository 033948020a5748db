/// <summary>
/// Six stock categories; None comes last, so it is not the zero default.
/// </summary>
public enum StockCategory { Tool, Headstone, Structure, Flower, Other, None }
