namespace MyLibrary
{
    /// <summary>
    /// Handlers get the bitmap itself; disposing or editing it affects every other holder of the
    /// same reference.
    /// </summary>
    public delegate void ImageUpdateDelg(System.Drawing.Bitmap b);

    /// <summary>
    /// Members take implicit values from zero in the order listed, so reordering or inserting
    /// changes any stored numeric value.
    /// </summary>
    public enum Sharpness { VerySharpXtra, VerySharp, SharpXtra, Sharp, MediumXtra, Medium, SoftXtra, Soft, 
                            RepairingXtra, Repairing,
                            // the names the scripts switch on, strongest first, on the same values
                            SubPixel = VerySharpXtra, SubPixelLight = VerySharp, SubPixelPlusPullLight = SharpXtra,
                            SubPixelNoFX = Sharp, Once = MediumXtra, OnceLight = Medium, OncePlusPullLight = SoftXtra,
                            OnceNoFX = Soft, Repair = RepairingXtra, RepairLight = Repairing }

    /// <summary>
    /// StepTypes is used in enumerating the type of step performed on page edits within a job step.
    /// </summary>
    public enum StepType : int
    {
        Undefined = 0,
        SaveImage,
        LoadImage,
        Resample,
        NoiseReduction,
        GaussianBlur,
        Median,
        TouchOnly,
        Repair,
        Mean,
        Smooth,
        ConservativeSmooth,
        OrthNoiseRedux,
        Deinterlace3x3,
        LightDeinterlace,
        Deinterlace5x5Intense,
        Deinterlace5x5,
        GaussianMonsterD,
        Blur,
        MixedDeinterlace,
        DumbSharp,
        SharpenStd,
        UnSharp,
        SharpLight,
        Orthogonal,
        ChineeseBoxSharp,
        SmartSharp,
        Jitter,
        Paint,
        ZEdgeEdgeDetect,
        Blend,
        CompositeToClipBoard,
        CompositeToOriginal,
        SetClipBoard,
        Minimum,
        Maximum,
        DeBrighten,
        SaturationAdjust,
        ContrastAdjust,
        GammaAdjust,
        RGBAdjust,
        BrightnessAdjust,
        HueAdjust,
        ToGrayScale,
        SwapColors,
        AutoContrast,
        WhiteBalance,
        StretchColors,
        Normalize,
        Dilate,
        Erode,
        ImageAnalytics,
        EnhanceColors,
        AdjustLightness,
        HighLowAdjust,
        CopytoClipboard,
        FrameImage,
        NoOp,
        UserDefinedConvolution,
        Rotate90L,
        Rotate90R,
        Mirror,
        Flip180,
        RotateN,
        // steps the scripts name that have no handler yet; appended so stored values keep
        Bilateral,
        Emboss,
        ColorEmboss,
        DeRing,
        BrightJuicyFX,
        FxAMPRExchangeL,
        DeepColorGlow,
        ShatterX,
        UnsharpMask,
        ApplyBadPixelsMask,
        // the program's own commands that no batch handler does: blending with the last edit,
        // and commands handled elsewhere that the filter switch passes over
        UndoSome,
        SmartScriptSharp,
        RunScript,
        RunServerScript,
        EnableGrid,
        CopySelection,
        PasteSelection,
        PrintCenter
    }; // enum StepType

}
