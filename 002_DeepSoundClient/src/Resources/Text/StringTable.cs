/*
 * Builds a table of read-only text fields. Each field reads a string with
 * SecureResources.ResourceDecoder.ReadUnicodeString and passes it, with a numeric literal, to
 * StringDecoding.StringDecryptor.Decrypt. DecodedText001 through DecodedText160 also put the
 * string returned by DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey for
 * InAppBilling.AppCore.PurchaseVerifier.EncodedKey in front of that result. The argument to every
 * read is an integer expression made only of literals, so the compiler folds it into one int
 * constant and none of it is worked out at run time. C# runs instance field initializers in the
 * order they are written each time an instance is built, so constructing the table performs every
 * read and decrypt in turn, and a throw from any one of them stops the construction.
 */
namespace Resources.Text
{
    /// <summary>
    /// The class has no access modifier, so it is internal. Its fields are internal readonly: code
    /// in the same assembly can read them, but only these initializers can set them. Nothing here
    /// is static, so each new instance repeats all 165 reads and decrypts, including 160 GetKey
    /// calls, and keeps its own copies of the results.
    /// </summary>
    class StringTable
    {
        /// <summary>
        /// DecodedText001 to DecodedText160 share one shape. C# evaluates the operands of + from
        /// left to right, so GetKey runs first. Then ReadUnicodeString runs with the folded
        /// constant, then Decrypt runs with that string and 60618, and string concatenation joins
        /// the two results. The left operand -427859458 appears again in DecodedText029 with a
        /// different right operand. Since a ^ b equals a ^ c only when b equals c, the two fields
        /// read with different arguments.
        /// </summary>
        internal readonly string DecodedText001 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(-427859458 ^ -427880292), 60618);

        /// <summary>
        /// The unary ~ binds tighter than ^, so the argument is (~-835134354) ^ 835146271. For any
        /// int, ~x equals -x - 1; for example, ~5 is -6. DecodedText131 uses the same ~-835134354
        /// with another right operand, so its folded argument is different from this one.
        /// </summary>
        internal readonly string DecodedText002 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(~-835134354 ^ 835146271), 63036);

        /// <summary>
        /// -1902058609 is the left operand here and in DecodedText031, DecodedText069 and
        /// DecodedText116. The four right operands all differ, so the four folded arguments are
        /// four different ints, even though they share their first literal.
        /// </summary>
        internal readonly string DecodedText003 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(-1902058609 ^ -1902079439), 60071);

        /// <summary>
        /// Both literals are positive, so their sign bits are clear, XOR keeps the sign bit clear,
        /// and the folded argument is non-negative. DecodedText085 pairs the same 11110576 with a
        /// different right operand, which gives it a different argument.
        /// </summary>
        internal readonly string DecodedText004 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(11110576 ^ 11139410), 58566);

        /// <summary>
        /// unchecked(-(-44280629)) negates a negative literal into 44280629, which is well inside
        /// the int range, so the wrapper does not change the value. The same left side appears in
        /// DecodedText080, DecodedText081 and DecodedText139, each with its own right operand.
        /// </summary>
        internal readonly string DecodedText005 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(unchecked(-(-44280629)) ^ 44292375), 62904);

        /// <summary>
        /// Both literals are negative, so both sign bits are set. XOR clears that pair of bits, so
        /// the folded argument is non-negative. This holds for every argument in the table written
        /// as one negative literal XOR another. DecodedText030 shares -2036324697.
        /// </summary>
        internal readonly string DecodedText006 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(-2036324697 ^ -2036312889), 60972);

        /// <summary>
        /// Each field's expression is its own constant. DecodedText120 also starts with -581177128,
        /// but editing that literal here would leave DecodedText120's argument untouched, and only
        /// the string this field reads would change.
        /// </summary>
        internal readonly string DecodedText007 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(-581177128 ^ -581205418), 61973);

        /// <summary>
        /// This is a three-way XOR. Because ^ is associative and commutative, the grouping and
        /// order of 1489364090, 223462813 and 1435783989 do not affect the folded int.
        /// DecodedText094 and DecodedText102 start with the same pair, so only the third literal
        /// tells the three arguments apart.
        /// </summary>
        internal readonly string DecodedText008 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(1489364090 ^ 223462813 ^
                                                  1435783989), 59182);

        /// <summary>
        /// unchecked(-(1290830267)) negates a positive literal. That cannot overflow, because the
        /// negative range of int is one wider than its positive range. DecodedText136 uses this
        /// same left side with another right operand.
        /// </summary>
        internal readonly string DecodedText009 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(unchecked(-(1290830267)) ^ -1290859181), 59283);

        /// <summary>
        /// The sum -1435431549 + 297271544 is computed first, then XORed with -1138131695, which
        /// starts on the next source line. Inside unchecked, a constant sum that left the int range
        /// would wrap modulo 2^32 instead of failing the build with an overflow error. Here one
        /// operand is negative and one positive, so the sum stays in range.
        /// </summary>
        internal readonly string DecodedText010 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(unchecked(-1435431549 + 297271544) ^
                                                  -1138131695), 60775);

        /// <summary>
        /// Like every field in the table, this value is computed in full when an instance is
        /// constructed, whether or not any code ever reads DecodedText011.
        /// </summary>
        internal readonly string DecodedText011 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(506264255 ^ 506235183), 62000);

        /// <summary>
        /// The second argument to Decrypt, 60816, is passed through unchanged. Each field has its
        /// own literal in that place, and every one of them in this table lies between 57345 and
        /// 63721.
        /// </summary>
        internal readonly string DecodedText012 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(-2023330784 ^ -2023350294), 60816);

        /// <summary>
        /// unchecked(1357300865 + -1481571382) is the left side here and in DecodedText036,
        /// DecodedText079 and DecodedText101. Adding a negative number to a positive one cannot
        /// overflow, so the sum is plain arithmetic and the wrapper has no effect on it.
        /// </summary>
        internal readonly string DecodedText013 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(unchecked(1357300865 + -1481571382) ^
                                                  -124273571), 62484);

        /// <summary>
        /// This field has the smallest Decrypt literal in the table, 57345. The next two up are
        /// 57360 in DecodedText151 and 57378 in DecodedText104.
        /// </summary>
        internal readonly string DecodedText014 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(unchecked(-(1657915100)) ^
                                                  -1657909992), 57345);

        /// <summary>
        /// Here unchecked wraps the whole expression. &lt;&lt; binds tighter than ^, so the value
        /// is (-1934221242 &lt;&lt; 3) ^ 1706128964. Shifting left by 3 multiplies by 8 and drops
        /// the bits pushed past bit 31. With small numbers, 1 &lt;&lt; 3 ^ 2 is 8 ^ 2, which is 10,
        /// not 1 &lt;&lt; 1.
        /// </summary>
        internal readonly string DecodedText015 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(unchecked(-1934221242 << 3 ^ 1706128964)), 62440);

        internal readonly string DecodedText016 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(436697574 ^ -8158726 ^
                                                  -444298062), 61035);

        /// <summary>
        /// The difference -1814799912 - 309596172 has a magnitude of 2124396084, which is still
        /// above int.MinValue, so the unchecked wrapper does not change its value. DecodedText113
        /// uses the same left side.
        /// </summary>
        internal readonly string DecodedText017 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(unchecked(-1814799912 - 309596172) ^ -2124399320), 59840);

        /// <summary>
        /// On an int, &gt;&gt; is an arithmetic shift that copies the sign bit. So -1523880658
        /// &gt;&gt; 1 stays negative and equals the value halved, rounded toward negative infinity;
        /// for example, -5 &gt;&gt; 1 is -3. The shift happens before the ^.
        /// </summary>
        internal readonly string DecodedText018 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(-1523880658 >> 1 ^ -761937023), 59405);

        /// <summary>
        /// The difference -1707318027 - 363348251 has a magnitude of 2070666278, which fits in an
        /// int, so it does not wrap. DecodedText082 starts with the same difference and ends with a
        /// different right operand.
        /// </summary>
        internal readonly string DecodedText019 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(unchecked(-1707318027 - 363348251) ^
                                                  -2070653302), 61495);

        /// <summary>
        /// -1592333262 starts this argument and those of DecodedText062 and DecodedText074. All
        /// three right operands are distinct, so the three fields read with three different
        /// arguments.
        /// </summary>
        internal readonly string DecodedText020 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(-1592333262 ^ -1592354398), 58921);

        /// <summary>
        /// This is a single XOR of two negative literals, so the folded argument is non-negative.
        /// Decrypt receives 58972 with it.
        /// </summary>
        internal readonly string DecodedText021 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(-888513870 ^ -888524956), 58972);

        /// <summary>
        /// This starts with the same 1479800755 ^ 279011811 pair as DecodedText054, which writes
        /// its whole expression on one line. Line breaks inside an expression have no effect on the
        /// folded value.
        /// </summary>
        internal readonly string DecodedText022 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(1479800755 ^ 279011811 ^
                                                  1217585226), 63597);

        /// <summary>
        /// Subtracting a negative literal is an addition: -109831290 - -1463405798 equals
        /// -109831290 + 1463405798. A sum with one negative and one positive operand cannot
        /// overflow, so unchecked does not alter it here.
        /// </summary>
        internal readonly string DecodedText023 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(unchecked(-109831290 - -1463405798) ^
                                                  1353555508), 60091);

        /// <summary>
        /// Both literals are positive, so the folded argument is non-negative. No other field in
        /// the table starts with 1516210299.
        /// </summary>
        internal readonly string DecodedText024 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(1516210299 ^ 1516240631), 60019);

        /// <summary>
        /// DecodedText067 shares 1919645842 with a different right operand, so the two fields read
        /// different arguments while having the same first literal.
        /// </summary>
        internal readonly string DecodedText025 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(1919645842 ^ 1919618626), 62905);

        /// <summary>
        /// 570066548 also starts the arguments of DecodedText122 and DecodedText138. Their right
        /// operands, 570034726 and 570034602, differ from this one and from each other.
        /// </summary>
        internal readonly string DecodedText026 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(570066548 ^ 570093708), 59254);

        /// <summary>
        /// This is a single XOR of two negatives, so the folded argument is non-negative. Decrypt
        /// is given 63367.
        /// </summary>
        internal readonly string DecodedText027 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(-1633332159 ^ -1633344663), 63367);

        /// <summary>
        /// -2092052506 - -1308403073 adds a positive amount to a negative number, so the result
        /// stays within the int range and the unchecked wrapper leaves it as it is.
        /// </summary>
        internal readonly string DecodedText028 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(unchecked(-2092052506 - -1308403073) ^
                                                  -783678919), 59161);

        /// <summary>
        /// This is the second use of -427859458, after DecodedText001. The different right operand
        /// gives this field its own read argument, and its Decrypt literal, 62927, is also
        /// different.
        /// </summary>
        internal readonly string DecodedText029 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(-427859458 ^ -427878784), 62927);

        /// <summary>
        /// This is the second use of -2036324697, after DecodedText006. Here it is XORed with
        /// -2036313851.
        /// </summary>
        internal readonly string DecodedText030 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(-2036324697 ^ -2036313851), 60687);

        /// <summary>
        /// This is the second of the four -1902058609 arguments, sharing its first literal with
        /// DecodedText003, DecodedText069 and DecodedText116.
        /// </summary>
        internal readonly string DecodedText031 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(-1902058609 ^ -1902078859), 62257);

        /// <summary>
        /// ~2058206323 complements a positive literal, which gives a negative int. XOR with the
        /// negative literal -2058208324 then clears the sign bit, so the folded argument is
        /// non-negative.
        /// </summary>
        internal readonly string DecodedText032 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(~2058206323 ^ -2058208324), 62031);

        /// <summary>
        /// This three-way XOR has two negative literals, -542134517 and -1124409932, so the result
        /// is non-negative. DecodedText119 starts with the same first two literals.
        /// </summary>
        internal readonly string DecodedText033 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(1666517729 ^ -542134517 ^
                                                  -1124409932), 59812);

        /// <summary>
        /// The sum -326747685 + 1082633353 has mixed signs, so it cannot overflow. It is then XORed
        /// with 755867380, which is on the following line.
        /// </summary>
        internal readonly string DecodedText034 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(unchecked(-326747685 + 1082633353) ^
                                                  755867380), 60891);

        /// <summary>
        /// -427432272 also starts DecodedText088 and DecodedText154. It is a different literal from
        /// the -427859458 used by DecodedText001 and DecodedText029, so these groups are not tied
        /// together even though their digits look alike.
        /// </summary>
        internal readonly string DecodedText035 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(-427432272 ^ -427450768), 58808);

        /// <summary>
        /// This uses the same left side as DecodedText013. The right operand -124276549 sets this
        /// field apart from the other three in that group.
        /// </summary>
        internal readonly string DecodedText036 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(unchecked(1357300865 + -1481571382) ^
                                                  -124276549), 59755);

        /// <summary>
        /// 201983573 appears again in DecodedText150, which XORs it with 202019959 instead of
        /// 202014575.
        /// </summary>
        internal readonly string DecodedText037 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(201983573 ^ 202014575), 63289);

        /// <summary>
        /// Both literals are positive, so the sign bit stays clear. Decrypt receives 62252.
        /// </summary>
        internal readonly string DecodedText038 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(1537639030 ^ 1537670142), 62252);

        internal readonly string DecodedText039 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(-144826698 ^ -144808074), 61269);

        /// <summary>
        /// 364184282 is also the left operand of DecodedText076, which XORs it with 364216502.
        /// </summary>
        internal readonly string DecodedText040 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(364184282 ^ 364215078), 60063);

        /// <summary>
        /// DecodedText051 shares -274605625 &lt;&lt; 5. A left shift by 5 multiplies by 32 modulo
        /// 2^32. Shifts are never overflow-checked in C#, so this constant compiles without
        /// unchecked.
        /// </summary>
        internal readonly string DecodedText041 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(-274605625 << 5 ^ -197442862), 60277);

        /// <summary>
        /// -1518306958 is also used by DecodedText056, which ends with -1518336778.
        /// </summary>
        internal readonly string DecodedText042 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(-1518306958 ^ -1518337252), 58880);

        /// <summary>
        /// Shifting left by 6 drops the top six bits of 1570358427. The shift count on an int is
        /// taken modulo 32, so only counts from 0 to 31 give different shifts.
        /// </summary>
        internal readonly string DecodedText043 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(1570358427 << 6 ^ 1718705254), 57407);

        /// <summary>
        /// This left side is shared with DecodedText060 and DecodedText091. The Decrypt literal,
        /// 63721, is the largest in the table.
        /// </summary>
        internal readonly string DecodedText044 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(unchecked(1118223127 + -1466412324) ^
                                                  -348162257), 63721);

        internal readonly string DecodedText045 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(-1724625017 ^ -1724631905), 61908);

        /// <summary>
        /// 1213471800 also starts DecodedText098 and DecodedText121, each with a different right
        /// operand.
        /// </summary>
        internal readonly string DecodedText046 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(1213471800 ^ 1213491050), 58366);

        internal readonly string DecodedText047 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(-1297923363 ^ -1297925803), 62308);

        /// <summary>
        /// Complementing a negative literal gives a non-negative int, because ~-x equals x - 1. XOR
        /// with the positive 247240246 keeps the sign bit clear.
        /// </summary>
        internal readonly string DecodedText048 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(~-247262705 ^ 247240246), 61676);

        /// <summary>
        /// -993613582 is used four times: here and in DecodedText061, DecodedText146 and
        /// DecodedText164. DecodedText164 is one of the fields without the GetKey prefix.
        /// </summary>
        internal readonly string DecodedText049 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(-993613582 ^ -993602306), 61659);

        /// <summary>
        /// This is a single XOR of two negative literals, so the folded argument is non-negative.
        /// Decrypt receives 60672.
        /// </summary>
        internal readonly string DecodedText050 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(-244677343 ^ -244647577), 60672);

        /// <summary>
        /// This is the second use of -274605625 &lt;&lt; 5, after DecodedText041. The right operand
        /// -197442402 makes the argument differ.
        /// </summary>
        internal readonly string DecodedText051 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(-274605625 << 5 ^ -197442402), 63515);

        /// <summary>
        /// -1846069188 comes back in DecodedText163, one of the unprefixed fields near the end of
        /// the table.
        /// </summary>
        internal readonly string DecodedText052 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(-1846069188 ^ -1846065926), 58266);

        /// <summary>
        /// The negation of the positive 1402936982 cannot overflow. Here it is XORed with
        /// -1402954356.
        /// </summary>
        internal readonly string DecodedText053 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(unchecked(-(1402936982)) ^ -1402954356), 61486);

        /// <summary>
        /// This is the one-line form of the three-way XOR that DecodedText022 spreads over two
        /// lines. Only the third literal differs between the two.
        /// </summary>
        internal readonly string DecodedText054 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(1479800755 ^ 279011811 ^ 1217588032), 62612);

        /// <summary>
        /// Decrypt receives 60468 here and in DecodedText146. Only that second argument is shared,
        /// because the read arguments of the two fields differ.
        /// </summary>
        internal readonly string DecodedText055 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(-1652211658 ^ -1652212366), 60468);

        /// <summary>
        /// This is the second use of -1518306958, after DecodedText042.
        /// </summary>
        internal readonly string DecodedText056 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(-1518306958 ^ -1518336778), 57618);

        /// <summary>
        /// 994383292 - 1856266892 mixes signs in effect: a positive number minus a larger positive
        /// number. The result is negative but lies within range. DecodedText068 shares this left
        /// side.
        /// </summary>
        internal readonly string DecodedText057 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(unchecked(994383292 - 1856266892) ^
                                                  -861876594), 63259);

        /// <summary>
        /// Two of these three literals, -1432042577 and -1511971480, are negative, so their sign
        /// bits cancel and the folded argument is non-negative.
        /// </summary>
        internal readonly string DecodedText058 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(-1432042577 ^ -1511971480 ^
                                                  256219963), 62049);

        /// <summary>
        /// Both literals are positive, so the argument is non-negative. Decrypt receives 58964.
        /// </summary>
        internal readonly string DecodedText059 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(983240220 ^ 983265318), 58964);

        /// <summary>
        /// This is the second of the three fields that start with unchecked(1118223127 +
        /// -1466412324), together with DecodedText044 and DecodedText091.
        /// </summary>
        internal readonly string DecodedText060 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(unchecked(1118223127 + -1466412324) ^
                                                  -348163189), 63419);

        /// <summary>
        /// This is the second -993613582 argument. The right operand here is -993601956.
        /// </summary>
        internal readonly string DecodedText061 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(-993613582 ^ -993601956), 58319);

        internal readonly string DecodedText062 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(-1592333262 ^ -1592356138), 60992);

        /// <summary>
        /// 1819104245 &gt;&gt; 4 shifts a positive literal, so zeros fill in from the left and the
        /// result equals the literal divided by 16, rounded down.
        /// </summary>
        internal readonly string DecodedText063 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(1819104245 >> 4 ^ 113682987), 63203);

        /// <summary>
        /// -1743197610 appears again in DecodedText147, which XORs it with -1743225890.
        /// </summary>
        internal readonly string DecodedText064 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(-1743197610 ^ -1743219426), 63115);

        /// <summary>
        /// -2006158681 also starts DecodedText089, which ends with -2006124559.
        /// </summary>
        internal readonly string DecodedText065 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(-2006158681 ^ -2006184485), 61966);

        /// <summary>
        /// unchecked(-(-778613203)) is the left side here and in DecodedText103 and DecodedText143.
        /// Negating a negative literal other than int.MinValue never overflows.
        /// </summary>
        internal readonly string DecodedText066 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(unchecked(-(-778613203)) ^ 778620433), 57500);

        /// <summary>
        /// This is the second use of 1919645842, after DecodedText025. Both literals are positive.
        /// </summary>
        internal readonly string DecodedText067 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(1919645842 ^ 1919678608), 63552);

        /// <summary>
        /// This shares its left side with DecodedText057 and ends with -861916412.
        /// </summary>
        internal readonly string DecodedText068 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(unchecked(994383292 - 1856266892) ^
                                                  -861916412), 60569);

        /// <summary>
        /// This is the third -1902058609 argument. The right operand here is -1902091273.
        /// </summary>
        internal readonly string DecodedText069 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(-1902058609 ^ -1902091273), 61884);

        /// <summary>
        /// -477112677 + -157459425 adds two negatives. The magnitude of the sum, 634572102, fits in
        /// an int, so there is no wrap. DecodedText160 starts with the same sum. Decrypt receives
        /// 63595 here, as it does in DecodedText129.
        /// </summary>
        internal readonly string DecodedText070 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(unchecked(-477112677 + -157459425) ^
                                                  -634539514), 63595);

        /// <summary>
        /// DecodedText072 and DecodedText157 share this left side. The right operands -58480716,
        /// -58480644 and -58477264 differ only in their low digits, yet each one gives a distinct
        /// argument.
        /// </summary>
        internal readonly string DecodedText071 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(unchecked(983458518 - 1041972262) ^
                                                  -58480716), 58507);

        /// <summary>
        /// This differs from DecodedText071 only in the right operand and the Decrypt literal.
        /// </summary>
        internal readonly string DecodedText072 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(unchecked(983458518 - 1041972262) ^
                                                  -58480644), 59711);

        /// <summary>
        /// This left side is shared with DecodedText124 and with the unprefixed DecodedText161. The
        /// same form of read argument is used by fields both with and without the GetKey prefix.
        /// </summary>
        internal readonly string DecodedText073 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(unchecked(557329652 - 113398483) ^
                                                  443898805), 62574);

        /// <summary>
        /// This is the third -1592333262 argument. Decrypt receives 61031 here, and DecodedText144
        /// passes that same literal with a different read argument.
        /// </summary>
        internal readonly string DecodedText074 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(-1592333262 ^ -1592365592), 61031);

        /// <summary>
        /// The negation of the positive 1296711571 is within range. This is the only field that
        /// uses it.
        /// </summary>
        internal readonly string DecodedText075 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(unchecked(-(1296711571)) ^ -1296743871), 63244);

        /// <summary>
        /// This is the second use of 364184282, after DecodedText040.
        /// </summary>
        internal readonly string DecodedText076 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(364184282 ^ 364216502), 63402);

        /// <summary>
        /// 468239237 also starts DecodedText096 and DecodedText111, and their right operands are
        /// distinct.
        /// </summary>
        internal readonly string DecodedText077 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(468239237 ^ 468205887), 57492);

        /// <summary>
        /// -350863642 comes back in DecodedText140.
        /// </summary>
        internal readonly string DecodedText078 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(-350863642 ^ -350831130), 57470);

        internal readonly string DecodedText079 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(unchecked(1357300865 + -1481571382) ^
                                                  -124302479), 58506);

        /// <summary>
        /// This is the second of the four unchecked(-(-44280629)) arguments. It differs from
        /// DecodedText081 only in the right operand, 44247113 against 44247177, and in its Decrypt
        /// literal.
        /// </summary>
        internal readonly string DecodedText080 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(unchecked(-(-44280629)) ^ 44247113), 62318);

        /// <summary>
        /// The right operand 44247177 is close to DecodedText080's 44247113, but because it
        /// differs, the folded argument differs too.
        /// </summary>
        internal readonly string DecodedText081 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(unchecked(-(-44280629)) ^ 44247177), 60127);

        internal readonly string DecodedText082 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(unchecked(-1707318027 - 363348251) ^
                                                  -2070634450), 59211);

        internal readonly string DecodedText083 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(742510712 ^ 742478938), 60603);

        /// <summary>
        /// ~1972669073 complements a positive literal into a negative int. XOR with the negative
        /// -1972637384 clears the sign bit.
        /// </summary>
        internal readonly string DecodedText084 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(~1972669073 ^ -1972637384), 59968);

        internal readonly string DecodedText085 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(11110576 ^ 11078710), 59477);

        internal readonly string DecodedText086 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(1563292682 ^ 1563259056), 60331);

        /// <summary>
        /// 575431533 - -284326885 is the sum 575431533 + 284326885. It equals 859758418, which is
        /// below int.MaxValue, so there is no wrap.
        /// </summary>
        internal readonly string DecodedText087 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(unchecked(575431533 - -284326885) ^
                                                  859724732), 59623);

        internal readonly string DecodedText088 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(-427432272 ^ -427465834), 59743);

        /// <summary>
        /// This is the second use of -2006158681, after DecodedText065.
        /// </summary>
        internal readonly string DecodedText089 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(-2006158681 ^ -2006124559), 61759);

        internal readonly string DecodedText090 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(636132298 ^ 636100172), 62551);

        internal readonly string DecodedText091 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(unchecked(1118223127 + -1466412324) ^
                                                  -348157873), 61726);

        /// <summary>
        /// 709282441 also starts DecodedText134.
        /// </summary>
        internal readonly string DecodedText092 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(709282441 ^ 709250917), 58942);

        /// <summary>
        /// 974785092 starts this argument and those of DecodedText142 and DecodedText144.
        /// </summary>
        internal readonly string DecodedText093 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(974785092 ^ 974818396), 62622);

        internal readonly string DecodedText094 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(1489364090 ^ 223462813 ^
                                                  1435805623), 59522);

        /// <summary>
        /// unchecked wraps the whole expression here, while DecodedText125 writes the same
        /// -1401318576 &lt;&lt; 5 without it. Both compile because shifts are never
        /// overflow-checked, so the wrapper changes nothing in either field.
        /// </summary>
        internal readonly string DecodedText095 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(unchecked(-1401318576 << 5 ^
                                                  -1892488066)), 61237);

        internal readonly string DecodedText096 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(468239237 ^ 468206901), 57860);

        internal readonly string DecodedText097 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(-312544712 ^ -312576794), 59113);

        internal readonly string DecodedText098 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(1213471800 ^ 1213504304), 58634);

        internal readonly string DecodedText099 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(1813046771 ^ 1813013189), 58980);

        internal readonly string DecodedText100 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(636132298 ^ 636099744), 62839);

        internal readonly string DecodedText101 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(unchecked(1357300865 + -1481571382) ^
                                                  -124301347), 61153);

        internal readonly string DecodedText102 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(1489364090 ^ 223462813 ^
                                                  1435805217), 59669);

        internal readonly string DecodedText103 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(unchecked(-(-778613203)) ^ 778581545), 58403);

        internal readonly string DecodedText104 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(727640602 ^ 727605792), 57378);

        /// <summary>
        /// All three literals are positive, so the folded argument is non-negative.
        /// </summary>
        internal readonly string DecodedText105 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(443262077 ^ 1330470969 ^
                                                  1428573216), 58005);

        /// <summary>
        /// The three-way XOR has two negative literals, -1484409078 and -78414229, so the result is
        /// non-negative. DecodedText109 and DecodedText132 start with the same first pair.
        /// </summary>
        internal readonly string DecodedText106 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(-1484409078 ^ 1557545457 ^
                                                  -78414229), 63603);

        internal readonly string DecodedText107 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(-741030652 ^ -741061178), 62771);

        internal readonly string DecodedText108 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(971636171 ^ 971601187), 61549);

        internal readonly string DecodedText109 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(-1484409078 ^ 1557545457 ^
                                                  -78413851), 60660);

        internal readonly string DecodedText110 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(unchecked(47268644 - -817866746) ^
                                                  865100402), 59472);

        internal readonly string DecodedText111 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(468239237 ^ 468208177), 59225);

        internal readonly string DecodedText112 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(133680827 ^ 133646151), 58069);

        /// <summary>
        /// This is the second use of the difference -1814799912 - 309596172, after DecodedText017.
        /// </summary>
        internal readonly string DecodedText113 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(unchecked(-1814799912 - 309596172) ^
                                                  -2124364916), 63643);

        /// <summary>
        /// unchecked(-(1496742762)) is the left side here and in DecodedText123 and DecodedText130.
        /// </summary>
        internal readonly string DecodedText114 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(unchecked(-(1496742762)) ^ -1496773116), 61263);

        internal readonly string DecodedText115 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(unchecked(-(-1260757665)) ^ 1260726377), 59859);

        internal readonly string DecodedText116 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(-1902058609 ^ -1902089857), 61747);

        internal readonly string DecodedText117 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(unchecked(1381637512 - -407662646) ^
                                                  1789265564), 59671);

        internal readonly string DecodedText118 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(2072464435 ^ 2072495983), 59138);

        internal readonly string DecodedText119 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(1666517729 ^ -542134517 ^
                                                  -1124454800), 58493);

        internal readonly string DecodedText120 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(-581177128 ^ -581207284), 63673);

        internal readonly string DecodedText121 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(1213471800 ^ 1213501482), 62523);

        internal readonly string DecodedText122 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(570066548 ^ 570034726), 57621);

        internal readonly string DecodedText123 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(unchecked(-(1496742762)) ^ -1496774640), 58859);

        internal readonly string DecodedText124 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(unchecked(557329652 - 113398483) ^
                                                  443897495), 60523);

        internal readonly string DecodedText125 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(-1401318576 << 5 ^ -1892489472), 63688);

        internal readonly string DecodedText126 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(-136868680 ^ -136904306), 58162);

        /// <summary>
        /// 1742371148 &gt;&gt; 3 shifts a positive literal, so the result equals the literal
        /// divided by 8, rounded down, before the XOR is applied.
        /// </summary>
        internal readonly string DecodedText127 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(1742371148 >> 3 ^ 217825875), 58227);

        /// <summary>
        /// All three literals are positive, so the argument is non-negative. DecodedText153 and
        /// DecodedText158 start with the same 125544184 ^ 491818211.
        /// </summary>
        internal readonly string DecodedText128 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(125544184 ^ 491818211 ^
                                                  439068585), 58672);

        /// <summary>
        /// This is the second use of 1563292682, after DecodedText086. Decrypt receives 63595, the
        /// same literal as in DecodedText070, but with a different read argument.
        /// </summary>
        internal readonly string DecodedText129 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(1563292682 ^ 1563261434), 63595);

        internal readonly string DecodedText130 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(unchecked(-(1496742762)) ^ -1496773954), 62559);

        internal readonly string DecodedText131 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(~-835134354 ^ 835169781), 62715);

        internal readonly string DecodedText132 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(-1484409078 ^ 1557545457 ^
                                                  -78415791), 62166);

        /// <summary>
        /// 1250805455 + -133293416 has mixed signs, so it stays in range. DecodedText152 and
        /// DecodedText159 share this sum.
        /// </summary>
        internal readonly string DecodedText133 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(unchecked(1250805455 + -133293416) ^
                                                  1117482943), 63656);

        internal readonly string DecodedText134 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(709282441 ^ 709248409), 59111);

        internal readonly string DecodedText135 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(971636171 ^ 971600523), 61364);

        internal readonly string DecodedText136 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(unchecked(-(1290830267)) ^ -1290800697), 61757);

        internal readonly string DecodedText137 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(1018461195 ^ 1018491813), 60048);

        internal readonly string DecodedText138 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(570066548 ^ 570034602), 57545);

        internal readonly string DecodedText139 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(unchecked(-(-44280629)) ^ 44251965), 62950);

        internal readonly string DecodedText140 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(-350863642 ^ -350834982), 58749);

        internal readonly string DecodedText141 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(1184109655 ^ 1184138285), 61515);

        internal readonly string DecodedText142 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(974785092 ^ 974822112), 60229);

        internal readonly string DecodedText143 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(unchecked(-(-778613203)) ^ 778576135), 63426);

        internal readonly string DecodedText144 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(974785092 ^ 974822208), 61031);

        internal readonly string DecodedText145 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(133680827 ^ 133652373), 59103);

        internal readonly string DecodedText146 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(-993613582 ^ -993642066), 60468);

        internal readonly string DecodedText147 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(-1743197610 ^ -1743225890), 63665);

        internal readonly string DecodedText148 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(-293267608 ^ -293239126), 58771);

        internal readonly string DecodedText149 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(-741030652 ^ -741059342), 62189);

        internal readonly string DecodedText150 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(201983573 ^ 202019959), 61991);

        internal readonly string DecodedText151 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(-136868680 ^ -136896808), 57360);

        internal readonly string DecodedText152 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(unchecked(1250805455 + -133293416) ^
                                                  1117484031), 57560);

        internal readonly string DecodedText153 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(125544184 ^ 491818211 ^
                                                  439072987), 62841);

        internal readonly string DecodedText154 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(-427432272 ^ -427461538), 62480);

        internal readonly string DecodedText155 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(-104008616 ^ -104044732), 61347);

        internal readonly string DecodedText156 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(-1582373887 ^ -1582401715), 63649);

        internal readonly string DecodedText157 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(unchecked(983458518 - 1041972262) ^
                                                  -58477264), 63048);

        internal readonly string DecodedText158 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(125544184 ^ 491818211 ^
                                                  439073213), 59580);

        internal readonly string DecodedText159 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(unchecked(1250805455 + -133293416) ^
                                                  1117483691), 58849);

        internal readonly string DecodedText160 = DeepSoundClient.InitializeDeepSound.StringDecoder.GetKey(InAppBilling.AppCore.PurchaseVerifier.EncodedKey) +
                                                  StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(unchecked(-477112677 + -157459425) ^
                                                  -634543794), 57665);

        /// <summary>
        /// From here on, the fields have no GetKey prefix: each value is the Decrypt result alone.
        /// So GetKey is called from exactly 160 initializers in each construction.
        /// </summary>
        internal readonly string DecodedText161 =
            StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(
                                                       unchecked(557329652 - 113398483) ^ 443895297), 61788);

        /// <summary>
        /// The negation of the positive 424091433 is within range. XOR with the negative -424119057
        /// clears the sign bit.
        /// </summary>
        internal readonly string DecodedText162 =
            StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(
                                                       unchecked(-(424091433)) ^ -424119057), 57769);

        internal readonly string DecodedText163 =
            StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(
                                                       -1846069188 ^ -1846039450), 62890);

        internal readonly string DecodedText164 =
            StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(
                                                       -993613582 ^ -993641364), 62544);

        /// <summary>
        /// This is the last initializer. Because initializers run in textual order, it runs after
        /// the other 164, and if any earlier read or decrypt throws, it never runs.
        /// </summary>
        internal readonly string DecodedText165 =
            StringDecoding.StringDecryptor.Decrypt(SecureResources.ResourceDecoder.ReadUnicodeString(
                                                       -1199082716 ^ -1199052816), 59523);

        /// <summary>
        /// The entries that the product calls read by name. Their hidden texts are not part of
        /// this build, so each read fails and says so.
        /// </summary>
        internal string GetProductData => throw new System.InvalidOperationException("Hidden text GetProductData is not in this build.");

        internal string GetProductReviews => throw new System.InvalidOperationException("Hidden text GetProductReviews is not in this build.");

        internal string CreateProductReviews => throw new System.InvalidOperationException("Hidden text CreateProductReviews is not in this build.");

        /// <summary>
        /// The entry hidden under this id, which the plain text describes. The hidden texts are not
        /// part of this build, so every read fails and says so.
        /// </summary>
        internal string Error(string text, string id) => throw new System.InvalidOperationException("Hidden text " + id + " is not in this build.");

        /// <summary>
        /// The licence reply that this table holds. The hidden texts are not part of this build, so
        /// the read fails and says so.
        /// </summary>
        internal string LicenseResponse => throw new System.InvalidOperationException("Hidden text " + nameof(LicenseResponse) + " is not in this build.");
    }
}
