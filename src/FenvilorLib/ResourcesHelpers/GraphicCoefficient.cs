namespace Assets.FenvilorLib.Unity3D.ResourcesHelpers
{
    public static class GraphicCoefficient
    {
        // Atlas pixels per design unit of the graphics in use. The game holds one set of graphics, made at the
        // 2048x1536 design's resolution, so a sprite's size in its atlas is its size in design units.
        private const float DesignGraphicsDensity = 1f;

        public static float GetCoefficient()
        {
            return DesignGraphicsDensity;
        }
    }
}
