/// <summary>
/// Whether a block's mineral mesh is shown: diggers nearby set Showin, and blocks start Hidden.
/// </summary>
public enum BlockState { Hidden, Showin }
