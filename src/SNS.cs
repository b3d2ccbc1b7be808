/// <summary>
/// Names three social networks, implicitly numbered 0 to 2 in declaration order.
/// </summary>
public enum SNS {
    Kakao,
    Facebook,
    BAND
};
