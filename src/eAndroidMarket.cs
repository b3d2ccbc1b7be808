/// <summary>
/// Names four Android store targets, implicitly numbered 0 to 3 in declaration order.
/// </summary>
public enum eAndroidMarket {
    PlayStore,
    NStore,
    Samsung,
    Amazon
};
