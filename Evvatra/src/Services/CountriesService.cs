/*
 * Holds a fixed catalog of countries, each pairing a display name, a flag emoji, a code string, a
 * set of disallowed characters and a regular expression describing the licence-plate shapes of
 * that country. The constructor builds the whole list once from literals and keeps it for the life
 * of the service. GetAll hands out that list as it is, and GetSelectedCountry picks one entry by
 * comparing its Description with the country name held in the injected settings, falling back to
 * the "United States" entry. The patterns use only uppercase Latin letters and digits, with no
 * spaces, dashes or ^/$ anchors, so they describe plate text with separators already removed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evvatra.Interfaces;
using Evvatra.Models;

namespace Evvatra.Services
{
    /// <summary>
    /// Has no mutable state beyond construction: the list is filled once, and every later call only
    /// reads it and the settings object.
    /// </summary>
    public class CountriesService : ICountriesService
    {
        /// <summary>
        /// Entries keep the order written in the constructor; GetAll yields them in that order, and
        /// GetSelectedCountry returns the earliest entry whose Description matches.
        /// </summary>
        private readonly List<Country> countries;
        /// <summary>
        /// Only GetSelectedCountry reads this, and it reads settings.Country on every call rather
        /// than caching it, so a changed setting is seen on the next call.
        /// </summary>
        private readonly ISettings settings;

        /// <summary>
        /// The settings argument is stored without a null check; a null value only fails later,
        /// with a NullReferenceException inside GetSelectedCountry's lambda.
        /// </summary>
        public CountriesService(ISettings settings)
        {
            this.settings = settings;

            // Each entry below holds exactly one PlateFormat whose Regex joins several plate
            // shapes with |. In .NET, alternatives are tried left to right at each start position
            // and the first that succeeds wins, so their order decides which shape is reported
            // when several fit.
            countries = new List<Country>()
            {

                new Country()
                {
                    // Description is the key that GetSelectedCountry compares with
                    // settings.Country, so it must stay the plain English name; Code joins the
                    // flag emoji with a two-letter code, and an empty ForbiddenCharecters string
                    // lists no characters.
                    Description="Argentina",
                    Flag="🇦🇷",
                    Code="🇦🇷 AR",
                    ForbiddenCharecters="",
                    PlateFormats = new List<PlateFormat>
                    {
                        new PlateFormat
                        {
                            // Two shapes: three letters plus three digits, or two letters, three
                            // digits, two letters. For "AB123CD" the first branch fails at the
                            // third character, so the second branch matches the whole text.
                            Regex = @"([ABCDEFGHIJKLMNOPQRSTUVWXYZ]{3,3}\d\d\d)|([ABCDEFGHIJKLMNOPQRSTUVWXYZ]{2,2}\d\d\d[ABCDEFGHIJKLMNOPQRSTUVWXYZ]{2,2})"
                        }
                    }
                },


                new Country()
                {
                    Description="Australia",
                    Flag="🇦🇺",
                    Code="🇦🇺 AU",
                    ForbiddenCharecters="",
                    PlateFormats = new List<PlateFormat>
                    {
                        new PlateFormat
                        {
                            // Several branches begin with a literal Y, C or S, so they only fit
                            // plates starting with that letter. "1ABC234" passes the earlier
                            // branches at position 0 and is matched by the last one (digit, three
                            // letters, three digits).
                            Regex=@"(Y[ABCDEFGHIJKLMNOPQRSTUVWXYZ]{2,2}\d\d[ABCDEFGHIJKLMNOPQRSTUVWXYZ]{1,1})|([ABCDEFGHIJKLMNOPQRSTUVWXYZ]{2,2}\d\d[ABCDEFGHIJKLMNOPQRSTUVWXYZ]{2,2})|(C[ABCDEFGHIJKLMNOPQRSTUVWXYZ]{1,1}\d\d[ABCDEFGHIJKLMNOPQRSTUVWXYZ]{2,2})|(\d\d\d[ABCDEFGHIJKLMNOPQRSTUVWXYZ]{3,3})|(S\d\d\d[ABCDEFGHIJKLMNOPQRSTUVWXYZ]{3,3})|([ABCDEFGHIJKLMNOPQRSTUVWXYZ]{1,1}\d\d[ABCDEFGHIJKLMNOPQRSTUVWXYZ]{2,2})|(\d[ABCDEFGHIJKLMNOPQRSTUVWXYZ]{2,2}\d[ABCDEFGHIJKLMNOPQRSTUVWXYZ]{2,2})|(\d[ABCDEFGHIJKLMNOPQRSTUVWXYZ]{3,3}\d\d\d)"
                        }
                    }
                },



                new Country()
                {
                    Description="Austria",
                    Flag="🇦🇹",
                    Code="🇦🇹 AT",
                    ForbiddenCharecters="Q",
                    PlateFormats = new List<PlateFormat>
                    {
                    new PlateFormat
                        {
                            // A district prefix, three to five digits, then one or two letters
                            // from a class without Q, the same letter listed in
                            // ForbiddenCharecters. Short prefixes come first, so for "BA123X" the
                            // engine tries B, finds A where a digit is needed, backtracks and
                            // succeeds with BA.
                            Regex=@"(A|AM|B|BA|BB|BD|BG|BH|BL|BM|BN|BP|BR|BZ|DL|DO|E|EF|EU|FB|FE|FF|FK|FR|FV|G|GB|GD|GF|GK|GM|GR|GS|GU|HA|HB|HF|HL|HO|I|IL|IM|JE|JO|JU|JW|K|KB|KI|KF|KK|KL|KO|KR|KS|KU|L|LA|LB|LE|LF|LI|LL|LN|LZ|MA|MD|ME|MI|MT|MU|MZ|N|ND|NK|O|OP|OW|P|PE|PL|PT|RA|RE|RI|RO|S|SB|SD|SE|SK|SL|SP|SO|SR|ST|SV|SW|SZ|T|TA|TD|TK|TU|UU|V|VB|VD|VI|VK|VL|VO|W|WB|WD|WK|WE|WL|WN|WO|WT|WU|WY|WZ|ZE|ZT|ZW)[\d]{3,5}[ABCDEFGHIJKLMNOPRSTUVWXYZ]{1,2}"
                        }
                    }
                },


                new Country()
                {
                    Description="Belarus",
                    Flag="🇧🇾",
                    Code="🇧🇾 BY",
                    ForbiddenCharecters="",
                    PlateFormats = new List<PlateFormat>
                    {
                    new PlateFormat
                        {
                            // The letter class holds only the twelve Latin letters ABCEHKMIOPTXY.
                            // "1234AB5" fits the first branch: four digits, two letters, one
                            // digit.
                            Regex=@"(\d\d\d\d[ABCEHKMIOPTXY]{2,2}\d)|([ABCEHKMIOPTXY]{1,1}\d\d\d\d[ABCEHKMIOPTXY]{1,1}\d)|([ABCEHKMIOPTXY]{2,2}\d\d\d\d\d)"
                        }
                    }
                },


                new Country()
                {
                    Description="Belgium",
                    Flag="🇧🇪",
                    Code="🇧🇪 BE",
                    ForbiddenCharecters="",
                    PlateFormats = new List<PlateFormat>
                    {
                    new PlateFormat
                        {
                            // One shape only: a digit, three letters, three digits, as in
                            // "1ABC234".
                            Regex=@"\d[ABCDEFGHIJKLMNOPQRSTUVWXYZ]{3,3}\d\d\d"
                        }
                    }
                },


                new Country()
                {
                    Description="Bosnia and Herzegovina",
                    Flag="🇧🇦",
                    Code="🇧🇦 BA",
                    ForbiddenCharecters="DFGIJLQNRSUVWZ",
                    PlateFormats = new List<PlateFormat>
                    {
                    new PlateFormat
                        {
                            // The letter class includes J, which also appears in
                            // ForbiddenCharecters, and the fixed prefixes TA, TT, EUPM and UNPF
                            // are matched literally. "A12B345" fits the first branch and "123A456"
                            // the second.
                            Regex = @"([ABCEHKMOPTJXY]{1,1}\d\d[ABCEHKMOPTJXY]{1,1}\d\d\d)|(\d\d\d[ABCEHKMOPTJXY]{1,1}\d\d\d)|(TA\d\d\d\d\d\d)|(TT\d\d\d\d\d\d)|(EUPM\d\d\d\d)|(UNPF\d\d\d\d\d)"
                        }
                    }
                },


                new Country()
                {
                    Description="Brazil",
                    Flag="🇧🇷",
                    Code="🇧🇷 BR",
                    ForbiddenCharecters="",
                    PlateFormats = new List<PlateFormat>
                    {
                    new PlateFormat
                        {
                            // Three letters followed by four digits, or by
                            // digit-letter-digit-digit; "ABC1234" matches the first branch and
                            // "ABC1D23" the second.
                            Regex=@"([ABCDEFGHIJKLMNOPQRSTUVWXYZ]{3,3}\d\d\d\d)|([ABCDEFGHIJKLMNOPQRSTUVWXYZ]{3,3}\d[ABCDEFGHIJKLMNOPQRSTUVWXYZ]{1,1}\d\d)"
                        }
                    }
                },


                new Country()
                {
                    Description="Bulgaria",
                    Flag="🇧🇬",
                    Code="🇧🇬 BG",
                    ForbiddenCharecters="DFGIJLQNRSUVWZ",
                    PlateFormats = new List<PlateFormat>
                    {
                    new PlateFormat
                        {
                            // The inner group captures exactly four digits between the prefix and
                            // two trailing letters from ABCEHKMOPTXY, none of which are in
                            // ForbiddenCharecters. "CA1234AB": C is tried first, then CA succeeds
                            // because the next character is a digit.
                            Regex=@"(A|B|BH|BP|BT|C|CA|CB|CC|CH|CM|CO|CT|E|EB|EH|H|K|KH|M|OB|P|PA|PB|PK|PP|T|TX|X|Y)(\d\d\d\d)[ABCEHKMOPTXY]{2,2}"
                        }
                    }
                },


                new Country()
                {
                    Description="Canada",
                    Flag="🇨🇦",
                    Code="🇨🇦 CA",
                    ForbiddenCharecters="",
                    PlateFormats = new List<PlateFormat>
                    {
                    new PlateFormat
                        {
                            // Fifteen branches mixing letters and digits, including all-digit
                            // shapes of five and six digits. In the branch for two letters and
                            // three digits, the group closes before the digits, but since
                            // alternation binds loosest it still reads as two letters then three
                            // digits. For "ABC1234" the first branch takes all seven characters
                            // before the three-letters-three-digits branch gets a chance.
                            Regex=@"([ABCDEFGHIJKLMNOPQRSTUVWXYZ]{3,3}[\d]{4,4})|([ABCDEFGHIJKLMNOPQRSTUVWXYZ]{2,2}[\d]{3,3}[ABCDEFGHIJKLMNOPQRSTUVWXYZ]{1,1})|([ABCDEFGHIJKLMNOPQRSTUVWXYZ]{2,2}[\d]{5,5})|([ABCDEFGHIJKLMNOPQRSTUVWXYZ]{2,2}[\d]{4,4})|([ABCDEFGHIJKLMNOPQRSTUVWXYZ]{3,3}[\d]{3,3})|([\d]{6,6})|([ABCDEFGHIJKLMNOPQRSTUVWXYZ]{4,4}[\d]{3,3})|([ABCDEFGHIJKLMNOPQRSTUVWXYZ]{1,1}[\d]{2,2}[ABCDEFGHIJKLMNOPQRSTUVWXYZ]{3,3})|([\d]{3,3}[ABCDEFGHIJKLMNOPQRSTUVWXYZ]{3,3})|([ABCDEFGHIJKLMNOPQRSTUVWXYZ]{3,3}[\d]{2,2})|([\d]{5,5})|([\d]{3,3}[ABCDEFGHIJKLMNOPQRSTUVWXYZ]{2,2})|([\d]{4,4}[ABCDEFGHIJKLMNOPQRSTUVWXYZ]{2,2})|([ABCDEFGHIJKLMNOPQRSTUVWXYZ]{2,2})[\d]{3,3}|([\d]{3,3}[ABCDEFGHIJKLMNOPQRSTUVWXYZ]{1,1}[\d]{3,3})"
                        }
                    }
                },


                new Country()
                {
                    Description="Chile",
                    Flag="🇨🇱",
                    Code="🇨🇱 CL",
                    ForbiddenCharecters="AEIUOQ",
                    PlateFormats = new List<PlateFormat>
                    {
                    new PlateFormat
                        {
                            // The class holds consonants only, matching ForbiddenCharecters, which
                            // bars the five vowels and Q. "BCDF12" fails the first branch at the
                            // third character and fits the second: four letters, two digits.
                            Regex=@"([BCDFGHJKLMNPRSTVWXYZ]{2,2}\d\d\d\d)|([BCDFGHJKLMNPRSTVWXYZ]{4,4}\d\d)|([BCDFGHJKLMNPRSTVWXYZ]{3,3}\d\d\d)"
                        }
                    }
                },


                new Country()
                {
                    Description="Colombia",
                    Flag="🇨🇴",
                    Code="🇨🇴 CO",
                    ForbiddenCharecters="",
                    PlateFormats = new List<PlateFormat>
                    {
                    new PlateFormat
                        {
                            // Three letters then three digits, or the reverse order; "ABC123" and
                            // "123ABC" each fit one branch.
                            Regex=@"([ABCDEFGHIJKLMNOPQRSTUVWXYZ]{3,3}\d\d\d)|(\d\d\d[ABCDEFGHIJKLMNOPQRSTUVWXYZ]{3,3})"
                        }
                    }
                },


                new Country()
                {
                    Description="Croatia",
                    Flag="🇭🇷",
                    Code="🇭🇷 HR",
                    ForbiddenCharecters="",
                    PlateFormats = new List<PlateFormat>
                    {
                    new PlateFormat
                        {
                            // A two-letter city prefix, three or four digits, then one or two
                            // letters, e.g. "ZG1234AB".
                            Regex=@"(BJ|BM|CK|DA|DE|DJ|DU|GS|IM|KA|KC|KR|KT|KZ|MA|NA|NG|OG|OS|PS|PU|PZ|RI|SB|SI|SK|ST|VK|VT|VU|VZ|ZD|ZG|ZU)[\d]{3,4}[ABCDEFGHIJKLMNOPQRSTUVWXYZ]{1,2}"
                        }
                    }
                },


                new Country()
                {
                    Description="Cyprus",
                    Flag="🇨🇾",
                    Code="🇨🇾 CY",
                    ForbiddenCharecters="",
                    PlateFormats = new List<PlateFormat>
                    {
                    new PlateFormat
                        {
                            // Three letters then three digits. Finland, Hungary, Lithuania and
                            // Malta below carry the identical pattern, so a plate of this shape
                            // matches all five entries and the regex alone cannot tell them apart.
                            Regex=@"[ABCDEFGHIJKLMNOPQRSTUVWXYZ]{3,3}\d\d\d"
                        }
                    }
                },


                new Country()
                {
                    Description="Czech Republic",
                    Flag="🇨🇿",
                    Code="🇨🇿 CZ",
                    ForbiddenCharecters="GOQW",
                    PlateFormats = new List<PlateFormat>
                    {
                    new PlateFormat
                        {
                            // Both branches open with a digit and a letter from a reduced class;
                            // the first then takes five digits ("1A23456"), the second any letter
                            // plus four digits ("1AB2345").
                            Regex=@"(\d[ABCEHJKLMPSTUVZ]{1,1}\d\d\d\d\d)|(\d[ABCEHJKLMPSTUVZ]{1,1}[ABCDEFGHIJKLMNOPQRSTUVWXYZ]{1,1}\d\d\d\d)"
                        }
                    }
                },


                new Country()
                {
                    Description="Denmark",
                    Flag="🇩🇰",
                    Code="🇩🇰 DK",
                    ForbiddenCharecters="",
                    PlateFormats = new List<PlateFormat>
                    {
                    new PlateFormat
                        {
                            // Exactly two letters followed by five digits, e.g. "AB12345".
                            Regex=@"[ABCDEFGHIJKLMNOPQRSTUVWXYZ]{2,2}\d\d\d\d\d"
                        }
                    }
                },


                new Country()
                {
                    Description="Estonia",
                    Flag="🇪🇪",
                    Code="🇪🇪 EE",
                    ForbiddenCharecters="",
                    PlateFormats = new List<PlateFormat>
                    {
                    new PlateFormat
                        {
                            // Three or two digits followed by three letters. For "123ABC" the
                            // first branch matches from position 0; the second branch would also
                            // fit "23ABC" inside it, but the earlier start position wins.
                            Regex=@"(\d\d\d[ABCDEFGHIJKLMNOPQRSTUVWXYZ]{3,3})|(\d\d[ABCDEFGHIJKLMNOPQRSTUVWXYZ]{3,3})"
                        }
                    }
                },


                new Country()
                {
                    Description="Finland",
                    Flag="🇫🇮",
                    Code="🇫🇮 FI",
                    ForbiddenCharecters="",
                    PlateFormats = new List<PlateFormat>
                    {
                    new PlateFormat
                        {
                            // Same three-letters-three-digits pattern as Cyprus, Hungary,
                            // Lithuania and Malta.
                            Regex=@"[ABCDEFGHIJKLMNOPQRSTUVWXYZ]{3,3}\d\d\d"
                        }
                    }
                },


                new Country()
                {
                    Description="France",
                    Flag="🇫🇷",
                    Code="🇫🇷 FR",
                    ForbiddenCharecters="",
                    PlateFormats = new List<PlateFormat>
                    {
                    new PlateFormat
                        {
                            // The outer group only wraps the two branches; the second covers three
                            // or four digits, two or three letters, two digits, as in "1234AB56".
                            Regex=@"(([ABCDEFGHIJKLMNOPQRSTUVWXYZ]{2,2}\d\d\d[ABCDEFGHIJKLMNOPQRSTUVWXYZ]{2,2})|([\d]{3,4}[ABCDEFGHIJKLMNOPQRSTUVWXYZ]{2,3}\d\d))"
                        }
                    }
                },


                new Country()
                {
                    Description="Georgia",
                    Flag="🇬🇪",
                    Code="🇬🇪 GE",
                    ForbiddenCharecters="",
                    PlateFormats = new List<PlateFormat>
                    {
                    new PlateFormat
                        {
                            // Same two-letters-three-digits-two-letters branch as Italy, plus a
                            // three-letters-three-digits branch, so plates of either shape also
                            // match other entries.
                            Regex=@"([ABCDEFGHIJKLMNOPQRSTUVWXYZ]{2,2}\d\d\d[ABCDEFGHIJKLMNOPQRSTUVWXYZ]{2,2})|([ABCDEFGHIJKLMNOPQRSTUVWXYZ]{3,3}\d\d\d)"
                        }
                    }
                },


                new Country()
                {
                    Description="Germany",
                    Flag="🇩🇪",
                    Code="🇩🇪 DE",
                    ForbiddenCharecters="",
                    PlateFormats = new List<PlateFormat>
                    {
                    new PlateFormat
                        {
                            // A district prefix of one to three letters, then one or two letters,
                            // then one to four digits. For "MAB1234" the single-letter prefix M is
                            // tried first and succeeds, with AB taken by the next class, so a
                            // prefix capture would hold M rather than MAB.
                            Regex=@"(A|AA|AB|ABG|ABI|AC|AD|AE|AF|AH|AIB|AIC|AK|ALF|ALZ|AM|AN|ANA|ANG|ANK|AO|AP|APD|ARN|ART|AS|ASL|ASZ|AT|AU|AUR|AW|AZ|AZE|B|BA|BAD|BAR|BB|BBG|BBL|BC|BCH|BD|BE|BED|BER|BF|BGL|BH|BI|BID|BIN|BIR|BIT|BIW|BK|BK|BKS|BL|BLB|BLK|BM|BN|BNA|BO|BO|BOH|BOR|BOT|BP|BRA|BRB|BRG|BRK|BRL|BRV|BS|BT|BTF|BUD|BUL|BUS|BUZ|BW|BWL|BYL|BZ|C|CA|CAS|CB|CE|CHA|CLP|CLZ|CO|COC|COE|CR|CUX|CW|D|DA|DAH|DAN|DAU|DBR|DD|DE|DEG|DEL|DGF|DH|DI|DIN|DIZ|DKB|DL|DLG|DM|DN|DO|DON|DU|DUD|DUW|DW|DZ|E|EA|EB|EBE|EBN|EBS|ECK|ED|EE|EF|EG|EI|EIC|EIL|EIN|EIS|EL|EM|EMD|EMS|EN|ER|ERB|ERH|ERK|ERZ|ESB|ESW|EU|EW|F|FB|FD|FDB|FDS|FEU|FF|FFB|FG|FI|FKB|FL|FLO|FN|FO|FOR|FR|FRG|FRI|FRW|FS|FT|FTL|FU|FUS|G|GA|GAN|GAP|GC|GD|GDB|GE|GEO|GER|GF|GG|GHA|GHC|GI|GK|GL|GLA|GM|GMN|GN|GNT|GO|GOA|GOH|GP|GR|GRA|GRH|GRI|GRM|GRZ|GS|GT|GTH|GU|GUB|GUN|GVM|GW|GZ|H|HA|HAB|HAL|HAM|HAS|HB|HBN|HBS|HC|HCH|HD|HDH|HDL|HE|HEB|HEF|HEI|HEL|HER|HET|HF|HG|HGN|HGW|HH|HHM|HI|HIG|HIP|HK|HK|HL|HM|HMU|HN|HO|HOG|HOH|HOL|HOM|HOR|HOT|HP|HR|HRO|HS|HSK|HST|HU|HV|HVL|HWI|HX|HY|HZ|IF|IGB|IK|IL|ILL|IN|IZ|J|JE|JL|JUL|K|KA|KB|KC|KE|KEH|KEL|KEM|KF|KG|KH|KI|KIB|KL|KLE|KLZ|KM|KN|KO|KON|KOT|KOZ|KR|KRU|KS|KT|KU|KUN|KUS|KY|KYF|L|LA|LAU|LB|LBS|LBZ|LD|LDK|LDS|LEO|LER|LEV|LG|LI|LIB|LIF|LIP|LL|LM|LO|LOB|LOS|LP|LR|LRO|LSA|LSN|LSZ|LU|LUN|LUP|LWL|M|MA|MAB|MAI|MAK|MB|MC|MD|ME|MEI|MEK|MER|MET|MG|MGH|MGN|MH|MHL|MI|MIL|MK|MKK|ML|MM|MN|MO|MOD|MOL|MON|MOS|MQ|MR|MS|MSE|MSH|MSP|MST|MTK|MTL|MU|MUB|MUR|MVL|MW|MY|MYK|MZ|MZG|N|NAB|NB|ND|NDH|NE|NEA|NEB|NEC|NEN|NES|NEW|NF|NH|NI|NK|NL|NM|NMB|NMS|NO|NOH|NOL|NOM|NOR|NP|NR|NRW|NU|NVP|NW|NWM|NY|NZ|OA|OAL|OB|OBG|OC|OCH|OD|OE|OF|OG|OH|OHA|OHV|OHZ|OK|OL|OPR|OS|OSL|OVI|OVL|OZ|P|PA|PAF|PAN|PAR|PB|PCH|PE|PEG|PF|PI|PIR|PL|PLO|PM|PN|PR|PRU|PS|PW|PZ|QFT|QLB|QQ|R|RA|RC|RD|RDG|RE|REG|REH|RG|RH|RI|RID|RIE|RL|RM|RO|ROD|ROF|ROK|ROL|ROS|ROT|ROW|RP|RPL|RS|RSL|RT|RU|RUD|RUG|RV|RW|RZ|S|SAB|SAD|SAL|SAN|SAW|SB|SBG|SBK|SC|SCZ|SDH|SDL|SDT|SE|SEB|SEE|SEF|SEL|SFB|SFT|SG|SGH|SH|SH|SHA|SHG|SHK|SHL|SI|SIG|SIM|SK|SL|SLE|SLF|SLK|SLN|SLS|SLU|SLZ|SM|SN|SO|SOB|SOG|SOK|SOM|SON|SP|SPB|SPN|SR|SRB|SRO|ST|STA|STB|STD|STE|STL|SU|SUL|SUW|SW|SWA|SZ|SZB|TBB|TDO|TE|TET|TF|TG|THL|THW|TIR|TO|TOL|TP|TR|TS|TU|TUT|UE|UEM|UFF|UH|UL|UM|UN|USI|V|VB|VEC|VER|VG|VIB|VIE|VK|VOH|VR|VS|W|WA|WAF|WAK|WAN|WAT|WB|WBS|WDA|WE|WEL|WEN|WER|WES|WF|WHV|WI|WIL|WIS|WIT|WIZ|WK|WL|WLG|WM|WMS|WN|WND|WO|WOB|WOH|WOL|WOR|WOS|WR|WRN|WS|WSF|WST|WSW|WT|WTM|WU|WUG|WUM|WUN|WUR|WW|WZ|WZL|X|Y|Z|ZE|ZEL|ZI|ZP|ZR|ZW|ZZ)[ABCDEFGHIJKLMNOPQRSTUVWXYZ]{1,2}[\d]{1,4}"
                        }
                    }
                },


                new Country()
                {
                    Description="Greece",
                    Flag="🇬🇷",
                    Code="🇬🇷 GR",
                    ForbiddenCharecters="CDFGLQRSUVW",
                    PlateFormats = new List<PlateFormat>
                    {
                    new PlateFormat
                        {
                            // The letter class holds the Latin look-alikes of the Greek capitals
                            // used on plates, as the OCR returns them: "ABE1234".
                            Regex=@"[ABEZHIKMNOPTYX]{3,3}\d\d\d\d"
                        }
                    }
                },


                new Country()
                {
                    Description="Hungary",
                    Flag="🇭🇺",
                    Code="🇭🇺 HU",
                    ForbiddenCharecters="",
                    PlateFormats = new List<PlateFormat>
                    {
                    new PlateFormat
                        {
                            // Same three-letters-three-digits pattern as Cyprus, Finland,
                            // Lithuania and Malta.
                            Regex=@"[ABCDEFGHIJKLMNOPQRSTUVWXYZ]{3,3}\d\d\d"
                        }
                    }
                },


                new Country()
                {
                    Description="India",
                    Flag="🇮🇳",
                    Code="🇮🇳 IN",
                    ForbiddenCharecters="",
                    PlateFormats = new List<PlateFormat>
                    {
                    new PlateFormat
                        {
                            // Two letters, two digits, one to three letters, four digits, as in
                            // "MH12AB1234".
                            Regex=@"[ABCDEFGHIJKLMNOPQRSTUVWXYZ]{2,2}\d\d[ABCDEFGHIJKLMNOPQRSTUVWXYZ]{1,3}\d\d\d\d"
                        }
                    }
                },


                new Country()
                {
                    Description="Israel",
                    Flag="🇮🇱",
                    Code="🇮🇱 IL",
                    ForbiddenCharecters="",
                    PlateFormats = new List<PlateFormat>
                    {
                    new PlateFormat
                        {
                            // Seven or eight digits with no letters; in .NET, \d without
                            // RegexOptions.ECMAScript also accepts Unicode decimal digits, not
                            // just 0-9.
                            Regex=@"\d{7,8}"
                        }
                    }
                },


                new Country()
                {
                    Description="Italy",
                    Flag="🇮🇹",
                    Code="🇮🇹 IT",
                    ForbiddenCharecters="QUIO",
                    PlateFormats = new List<PlateFormat>
                    {
                    new PlateFormat
                        {
                            // Two letters, three digits, two letters, as in "AB123CD"; the pattern
                            // uses the full alphabet.
                            Regex=@"[ABCDEFGHIJKLMNOPQRSTUVWXYZ]{2,2}\d\d\d[ABCDEFGHIJKLMNOPQRSTUVWXYZ]{2,2}"
                        }
                    }
                },


                new Country()
                {
                    Description="Ireland",
                    Flag="🇮🇪",
                    Code="🇮🇪 IE",
                    ForbiddenCharecters="",
                    PlateFormats = new List<PlateFormat>
                    {
                    new PlateFormat
                        {
                            // Two or three digits, a county code from the list, then three to six
                            // digits. For "191D12345" the greedy digit class takes 191, D is a
                            // listed code, and 12345 fills the tail.
                            Regex=@"[\d]{2,3}(C|CE|CN|CW|D|DL|G|KE|KK|KY|L|LD|LH|LM|LS|MH|MN|MO|OY|RN|SO|T|W|WH|WX|WW)[\d]{3,6}"
                        }
                    }
                },


                new Country()
                {
                    Description="Kazakhstan",
                    Flag="🇰🇿",
                    Code="🇰🇿 KZ",
                    ForbiddenCharecters="",
                    PlateFormats = new List<PlateFormat>
                    {
                    new PlateFormat
                        {
                            // "123ABC01" fits the first branch (three digits, two or three
                            // letters, two digits), and "A123BCD" fits the second (one letter,
                            // three digits, three letters).
                            Regex=@"(\d\d\d[ABCDEFGHIJKLMNOPQRSTUVWXYZ]{2,3}\d\d)|([ABCDEFGHIJKLMNOPQRSTUVWXYZ]{1,1}\d\d\d[ABCDEFGHIJKLMNOPQRSTUVWXYZ]{3,3})"
                        }
                    }
                },


                new Country()
                {
                    Description="Latvia",
                    Flag="🇱🇻",
                    Code="🇱🇻 LV",
                    ForbiddenCharecters="",
                    PlateFormats = new List<PlateFormat>
                    {
                    new PlateFormat
                        {
                            // Two letters and four digits; Luxembourg below uses the identical
                            // pattern.
                            Regex=@"[ABCDEFGHIJKLMNOPQRSTUVWXYZ]{2,2}\d\d\d\d"
                        }
                    }
                },


                new Country()
                {
                    Description="Lithuania",
                    Flag="🇱🇹",
                    Code="🇱🇹 LT",
                    ForbiddenCharecters="",
                    PlateFormats = new List<PlateFormat>
                    {
                    new PlateFormat
                        {
                            // Same three-letters-three-digits pattern as Cyprus, Finland, Hungary
                            // and Malta.
                            Regex=@"[ABCDEFGHIJKLMNOPQRSTUVWXYZ]{3,3}\d\d\d"
                        }
                    }
                },


                new Country()
                {
                    Description="Luxembourg",
                    Flag="🇱🇺",
                    Code="🇱🇺 LU",
                    ForbiddenCharecters="",
                    PlateFormats = new List<PlateFormat>
                    {
                    new PlateFormat
                        {
                            // Identical to the Latvia pattern, so the same plates match both
                            // entries.
                            Regex=@"[ABCDEFGHIJKLMNOPQRSTUVWXYZ]{2,2}\d\d\d\d"
                        }
                    }
                },


                new Country()
                {
                    Description="Malta",
                    Flag="🇲🇹",
                    Code="🇲🇹 MT",
                    ForbiddenCharecters="",
                    PlateFormats = new List<PlateFormat>
                    {
                    new PlateFormat
                        {
                            // Same three-letters-three-digits pattern as Cyprus, Finland, Hungary
                            // and Lithuania.
                            Regex=@"[ABCDEFGHIJKLMNOPQRSTUVWXYZ]{3,3}\d\d\d"
                        }
                    }
                },


                new Country()
                {
                    Description="Netherlands",
                    Flag="🇳🇱",
                    Code="🇳🇱 NL",
                    ForbiddenCharecters="AEIOUCQ",
                    PlateFormats = new List<PlateFormat>
                    {
                    new PlateFormat
                        {
                            // Three branches: digits around three letters ("12ABC3"), two digits
                            // then four letters ("12ABCD"), or letters around three digits
                            // ("AB123C").
                            Regex=@"([\d]{1,2}[ABCDEFGHIJKLMNOPQRSTUVWXYZ]{3,3}[\d]{1,2})|([\d]{2,2}[ABCDEFGHIJKLMNOPQRSTUVWXYZ]{4,4})|([ABCDEFGHIJKLMNOPQRSTUVWXYZ]{1,2}[\d]{3,3}[ABCDEFGHIJKLMNOPQRSTUVWXYZ]{1,2})"
                        }
                    }
                },


                new Country()
                {
                    Description="New Zealand",
                    Flag="🇳🇿",
                    Code="🇳🇿 NZ",
                    ForbiddenCharecters="",
                    PlateFormats = new List<PlateFormat>
                    {
                    new PlateFormat
                        {
                            // Two letters with four digits, or three letters with three digits:
                            // "AB1234" and "ABC123".
                            Regex=@"([ABCDEFGHIJKLMNOPQRSTUVWXYZ]{2,2}[\d]{4,4})|([ABCDEFGHIJKLMNOPQRSTUVWXYZ]{3,3}[\d]{3,3})"
                        }
                    }
                },


                new Country()
                {
                    Description="Norway",
                    Flag="🇳🇴",
                    Code="🇳🇴 NO",
                    ForbiddenCharecters="",
                    PlateFormats = new List<PlateFormat>
                    {
                    new PlateFormat
                        {
                            // Two letters then four or five digits; the greedy quantifier takes
                            // five when five are there, so "AB12345" matches in full.
                            Regex=@"([ABCDEFGHIJKLMNOPQRSTUVWXYZ]{2,2}[\d]{4,5})"
                        }
                    }
                },


                new Country()
                {
                    Description="Philippines",
                    Flag="🇵🇭",
                    Code="🇵🇭 PH",
                    ForbiddenCharecters="",
                    PlateFormats = new List<PlateFormat>
                    {
                    new PlateFormat
                        {
                            // Two or three letters with four or five digits ("ABC1234"), or four
                            // digits then three letters ("1234ABC").
                            Regex=@"([ABCDEFGHIJKLMNOPQRSTUVWXYZ]{2,3}\d{4,5})|(\d\d\d\d[ABCDEFGHIJKLMNOPQRSTUVWXYZ]{3,3})"
                        }
                    }
                },


                new Country()
                {
                    Description="Poland",
                    Flag="🇵🇱",
                    Code="🇵🇱 PL",
                    ForbiddenCharecters="Q",
                    PlateFormats = new List<PlateFormat>
                    {
                    new PlateFormat
                        {
                            // Both classes leave out Q, matching ForbiddenCharecters. The tail
                            // class accepts letters as well as digits, so "WA12345" and "KR1AB23"
                            // both match, and so does a run of seven letters.
                            Regex=@"[ABCDEFGHIJKLMNOPRSTUVWXYZ]{2,3}[ABCDEFGHIJKLMNOPRSTUVWXYZ\d]{4,5}"
                        }
                    }
                },


                new Country()
                {
                    Description="Portugal",
                    Flag="🇵🇹",
                    Code="🇵🇹 PT",
                    ForbiddenCharecters="",
                    PlateFormats = new List<PlateFormat>
                    {
                    new PlateFormat
                        {
                            // The first two branches use a class without W and Y; "12AB34" and
                            // "1234AB" fit them, and "AB12CD" fits the last branch, which uses the
                            // full alphabet.
                            Regex=@"(\d\d[ABCDEFGHIJKLMNOPQRSTUVXZ]{2,2}\d\d)|(\d\d\d\d[ABCDEFGHIJKLMNOPQRSTUVXZ]{2,2})|([ABCDEFGHIJKLMNOPQRSTUVWXYZ]{2,2}\d\d[ABCDEFGHIJKLMNOPQRSTUVWXYZ]{2,2})"
                        }
                    }
                },


                new Country()
                {
                    Description="Qatar",
                    Flag="🇶🇦",
                    Code="🇶🇦 Q",
                    ForbiddenCharecters="",
                    PlateFormats = new List<PlateFormat>
                    {
                    new PlateFormat
                        {
                            // Six digits or five digits. Six is tried first, so "123456" matches
                            // in full, and the five-digit branch only wins when a sixth digit is
                            // not there.
                            Regex=@"([\d]{6,6})|([\d]{5,5})"
                        }
                    }
                },


                new Country()
                {
                    Description="Romania",
                    Flag="🇷🇴",
                    Code="🇷🇴 RO",
                    ForbiddenCharecters="Q",
                    PlateFormats = new List<PlateFormat>
                    {
                    new PlateFormat
                        {
                            // County prefix, two or three digits, then three letters from a class
                            // without Q, the letter in ForbiddenCharecters: "B123ABC" or
                            // "CJ12XYZ".
                            Regex=@"(AB|AG|AR|B|BC|BH|BN|BR|BT|BV|BZ|CJ|CL|CS|CT|CV|DB|DJ|GJ|GL|GR|HD|HR|IF|IL|IS|MH|MM|MS|NT|OT|PH|SB|SJ|SM|SV|TL|TM|TR|VL|VN|VS)[\d]{2,3}([ABCDEFGHIJKLMNOPRSTUVWXYZ]{3,3})"
                        }
                    }
                },


                new Country()
                {

                    Description="Russia",
                    Flag="🇷🇺",
                    Code="🇷🇺 RU",
                    ForbiddenCharecters="DFGIJLNQRSUVWZ",
            PlateFormats = new List<PlateFormat>
            {
            new PlateFormat
        {
                    // The first alternative starts with one letter from the same set as the
                    // series letters after the digits. Both alternatives use Latin letters only, so
                    // Cyrillic text from OCR will not match unless it is mapped to Latin first.
                    Regex=@"((A|B|E|K|M|H|O|P|C|T|Y|X)[\d]{3,3}[ABEKMHOPCTYX]{2,2}[\d]{2,3})|([ABEKMHOPCTYX]{2,2}[\d]{6,7})"
        }
        }
                },

                new Country()
                {
                    Description="Saudi Arabia",
                    Flag="🇸🇦",
                    Code="🇸🇦 SA",
                    ForbiddenCharecters="",
                    PlateFormats = new List<PlateFormat>
                    {
                    new PlateFormat
                        {
                            // Four digits then three letters, e.g. "1234ABC".
                            Regex = @"\d\d\d\d[ABCDEFGHIJKLMNOPQRSTUVWXYZ]{3,3}"
                        }
                    }
                },


                new Country()
                {
                    Description="Serbia",
                    Flag="🇷🇸",
                    Code="🇷🇸 RS",
                    ForbiddenCharecters="",
                    PlateFormats = new List<PlateFormat>
                    {
                    new PlateFormat
                        {
                            // The prefix list includes letters outside ASCII (Ć, Č, Š, Đ, Ž),
                            // which the regex matches literally, while the [A-Z] classes are ASCII
                            // only. The branches cover prefix, three or four digits, two letters;
                            // prefix plus six digits; and two letters, three or four digits, then
                            // a prefix at the end.
                            Regex=@"((AL|AR|AC|BB|BG|BO|BP|BT|BĆ|BC|BU|BČ|VA|VB|VL|VP|VR|VS|VŠ|GL|GM|DE|ĐA|DA|ZA|ZR|IN|IC|JA|KA|KV|KG|KŽ|KI|KL|KM|KO|KŠ|LB|LE|LO|LU|NV|NG|NI|NP|NS|PA|PB|PE|PŽ|PZ|PI|PK|PN|PO|PP|PR|PT|RA|RU|SA|SM|SV|SD|SJ|SO|SP|ST|SU|SC|TO|TS|TT|ĆU|UB|UE|UR|ČA|ŠA|ŠI)\d{3,4}[ABCDEFGHIJKLMNOPQRSTUVWXYZ]{2,2})|((AL|AR|AC|BB|BG|BO|BP|BT|BĆ|BC|BU|BČ|VA|VB|VL|VP|VR|VS|VŠ|GL|GM|DE|ĐA|DA|ZA|ZR|IN|IC|JA|KA|KV|KG|KŽ|KI|KL|KM|KO|KŠ|LB|LE|LO|LU|NV|NG|NI|NP|NS|PA|PB|PE|PŽ|PZ|PI|PK|PN|PO|PP|PR|PT|RA|RU|SA|SM|SV|SD|SJ|SO|SP|ST|SU|SC|TO|TS|TT|ĆU|UB|UE|UR|ČA|ŠA|ŠI)\d\d\d\d\d\d)|([ABCDEFGHIJKLMNOPQRSTUVWXYZ]{2,2}\d{3,4}(AL|AR|AC|BB|BG|BO|BP|BT|BĆ|BC|BU|BČ|VA|VB|VL|VP|VR|VS|VŠ|GL|GM|DE|ĐA|DA|ZA|ZR|IN|IC|JA|KA|KV|KG|KŽ|KI|KL|KM|KO|KŠ|LB|LE|LO|LU|NV|NG|NI|NP|NS|PA|PB|PE|PŽ|PZ|PI|PK|PN|PO|PP|PR|PT|RA|RU|SA|SM|SV|SD|SJ|SO|SP|ST|SU|SC|TO|TS|TT|ĆU|UB|UE|UR|ČA|ŠA|ŠI))"
                        }
                    }
                },


                new Country()
                {
                    Description="Slovakia",
                    Flag="🇸🇰",
                    Code="🇸🇰 SK",
                    ForbiddenCharecters="QW",
                    PlateFormats = new List<PlateFormat>
                    {
                    new PlateFormat
                        {
                            // District prefix, exactly three digits, then two letters from a class
                            // without Q and W, matching ForbiddenCharecters: "BA123AB".
                            Regex=@"(BA|BD|BE|BI|BL|BT|BB|BC|BK|BJ|BN|BR|BS|BY|CA|DK|DS|DT|GA|GL|HC|HE|IL|KA|KE|KC|KI|KK|KM|KN|KS|LC|LE|LM|LV|MA|MI|ML|MT|MY|NR|NI|NT|NM|NO|NZ|PB|PD|PE|PK|PN|PO|PV|PS|PP|PT|PU|RA|RK|RS|RV|SA|SB|SC|SE|SI|SK|SL|SN|SO|SP|SV|TT|TA|TB|TN|TC|TE|TO|TR|TS|TV|VK|VT|ZA|ZI|ZL|ZC|ZH|ZM|ZV)[\d]{3,3}([ABCDEFGHIJKLMNOPRSTUVXYZ]{2,2})"
                        }
                    }
                },


                new Country()
                {
                    Description="Slovenia",
                    Flag="🇸🇮",
                    Code="🇸🇮 SI",
                    ForbiddenCharecters="",
                    PlateFormats = new List<PlateFormat>
                    {
                    new PlateFormat
                        {
                            // Each of the four branches starts with one of the same eleven
                            // prefixes and then differs in how letters and digits are split:
                            // "LJ123AB", "LJAB123", "LJABC12", "LJA1234".
                            Regex=@"((CE|GO|KK|KP|KR|LJ|MB|MS|NM|PO|SG)(\d\d\d)[ABCDEFGHIJKLMNOPQRSTUVWXYZ]{2,2})|((CE|GO|KK|KP|KR|LJ|MB|MS|NM|PO|SG)[ABCDEFGHIJKLMNOPQRSTUVWXYZ]{2,2}(\d\d\d))|((CE|GO|KK|KP|KR|LJ|MB|MS|NM|PO|SG)[ABCDEFGHIJKLMNOPQRSTUVWXYZ]{3,3}(\d\d))|((CE|GO|KK|KP|KR|LJ|MB|MS|NM|PO|SG)[ABCDEFGHIJKLMNOPQRSTUVWXYZ]{1,1}(\d\d\d\d))"
                        }
                    }
                },


                new Country()
                {
                    Description="Spain",
                    Flag="🇪🇸",
                    Code="🇪🇸 ES",
                    ForbiddenCharecters="AEIOQU",
                    PlateFormats = new List<PlateFormat>
                    {
                    new PlateFormat
                        {
                            // The letter class holds only consonants without Q, matching
                            // ForbiddenCharecters: four digits then three letters, as in
                            // "1234BCD".
                            Regex = @"\d\d\d\d[BCDFGHJKLMNPRSTVWXYZ]{3,3}"
                        }
                    }
                },


                new Country()
                {
                    Description="South Africa",
                    Flag="🇿🇦",
                    Code="🇿🇦 ZA",
                    ForbiddenCharecters="",
                    PlateFormats = new List<PlateFormat>
                    {
                    new PlateFormat
                        {
                            // Most branches end in a literal suffix such as MP, EC, L, GP, NC, FS,
                            // NW or M. Order matters: "ABC123MP" is taken whole by the MP branch
                            // before the later branch that ends in a single M, and "ABC123GP"
                            // passes the MP, EC and L branches before the GP branch matches.
                            Regex=@"(C[ABCDEFGHIJKLMNOPQRSTUVWXYZ]{1,2}\d\d\d\d\d\d)|(N[ABCDEFGHIJKLMNOPQRSTUVWXYZ]{1,2}[\d]{5,6})|([ABCDEFGHIJKLMNOPQRSTUVWXYZ]{3,3}\d\d\dMP)|([ABCDEFGHIJKLMNOPQRSTUVWXYZ]{3,3}\d\d\dEC)|([ABCDEFGHIJKLMNOPQRSTUVWXYZ]{3,3}\d\d\dL)|([ABCDEFGHIJKLMNOPQRSTUVWXYZ]{3,3}\d\d\dGP)|([ABCDEFGHIJKLMNOPQRSTUVWXYZ]{2,2}\d\d[ABCDEFGHIJKLMNOPQRSTUVWXYZ]{2,2}GP)|([ABCDEFGHIJKLMNOPQRSTUVWXYZ]{3,3}\d\d\dNC)|([ABCDEFGHIJKLMNOPQRSTUVWXYZ]{3,3}\d\d\dFS)|([ABCDEFGHIJKLMNOPQRSTUVWXYZ]{3,3}\d\d\dNW)|(G[ABCDEFGHIJKLMNOPQRSTUVWXYZ]{2,2}\d\d\dG)|(B[ABCDEFGHIJKLMNOPQRSTUVWXYZ]{2,2}\d\d\dB)|([ABCDEFGHIJKLMNOPQRSTUVWXYZ]{3,3}\d\d\dM)"
                        }
                    }
                },


                new Country()
                {
                    Description="South Korea",
                    Flag="🇰🇷",
                    Code="🇰🇷 KR",
                    ForbiddenCharecters="",
                    PlateFormats = new List<PlateFormat>
                    {
                    new PlateFormat
                        {
                            // Six or seven digits with no letters; the greedy quantifier prefers
                            // seven.
                            Regex=@"[\d]{6,7}"
                        }
                    }
                },


                new Country()
                {
                    Description="Sweden",
                    Flag="🇸🇪",
                    Code="🇸🇪 SE",
                    ForbiddenCharecters="IQV",
                    PlateFormats = new List<PlateFormat>
                    {
                    new PlateFormat
                        {
                            // The class leaves out I, Q and V, exactly the letters in
                            // ForbiddenCharecters: "ABC123", or "ABC12D" with a letter in the last
                            // place.
                            Regex=@"([ABCDEFGHJKLMNOPRSTUWXYZ]{3,3}\d\d\d)|([ABCDEFGHJKLMNOPRSTUWXYZ]{3,3}\d\d[ABCDEFGHJKLMNOPRSTUWXYZ]{1,1})"
                        }
                    }
                },


                new Country()
                {
                    Description="Switzerland",
                    Flag="🇨🇭",
                    Code="🇨🇭 CH",
                    ForbiddenCharecters="CKMPQXY",
                    PlateFormats = new List<PlateFormat>
                    {
                    new PlateFormat
                        {
                            // A canton code followed by four to six digits, e.g. "ZH123456"; none
                            // of the codes use a letter listed in ForbiddenCharecters.
                            Regex = @"(AG|AI|AR|BE|BL|BS|FR|GE|GL|GR|JU|LU|NE|NW|OW|SG|SH|SO|SZ|TG|TI|UR|VD|VS|ZG|ZH)[\d]{4,6}"
                        }
                    }
                },


                new Country()
                {
                    Description="Turkey",
                    Flag="🇹🇷",
                    Code="🇹🇷 TR",
                    ForbiddenCharecters="QWX",
                    PlateFormats = new List<PlateFormat>
                    {
                    new PlateFormat
                        {

                            // All six branches begin with two digits and differ in how the letters
                            // and the trailing digits are split; the class leaves out Q, W and X.
                            // "34ABC123" fits the first branch and "34AB1234" the second.
                            Regex=@"(\d\d[ABCDEFGHIJKLMNOPRSTUVYZ]{3,3}\d\d\d)|(\d\d[ABCDEFGHIJKLMNOPRSTUVYZ]{2,2}\d\d\d\d)|(\d\d[ABCDEFGHIJKLMNOPRSTUVYZ]{1,1}\d\d\d\d\d)|(\d\d[ABCDEFGHIJKLMNOPRSTUVYZ]{1,1}\d\d\d\d)|(\d\d[ABCDEFGHIJKLMNOPRSTUVYZ]{2,2}\d\d\d)|(\d\d[ABCDEFGHIJKLMNOPRSTUVYZ]{3,3}\d\d)"
                        }
                    }
                },


                new Country()
                {
                    Description="Ukraine",
                    Flag="🇺🇦",
                    Code="🇺🇦 UA",
                    ForbiddenCharecters="DFGJLQNRSUVWZ",
                    PlateFormats = new List<PlateFormat>
                    {
                    new PlateFormat
                        {
                            // Region prefix, exactly four digits, then two letters from
                            // ABEIKMHOPCTYX: "AA1234BC".
                            Regex=@"(AK|AB|AC|AE|AH|AM|AO|AP|AT|AI|AA|BA|BB|BC|BE|BH|BI|BK|BM|BO|BP|AX|BT|BX|CA|CB|CC|CE|CH|KA|KB|KC|KE|KH|KI|KK|KM|KO|KP|KT|KX|HA|HB|HC|HE|HH|HI|HK|HM|HO|HP|HT|HX|IA|IB|IC|IE|IH)[\d]{4,4}[ABEIKMHOPCTYX]{2,2}"
                        }
                    }
                },


                new Country()
                {
                    Description="United Kingdom",
                    Flag="🇬🇧",
                    Code="🇬🇧 GB",
                    ForbiddenCharecters="",
                    PlateFormats = new List<PlateFormat>
                    {
                    new PlateFormat
                        {
                            // Two letters, two digits, three letters, as in "AB12CDE".
                            Regex=@"[ABCDEFGHIJKLMNOPQRSTUVWXYZ]{2,2}\d\d[ABCDEFGHIJKLMNOPQRSTUVWXYZ]{3,3}"
                        }
                    }
                },


                new Country()
                {
                    Description="United States",
                    Flag="🇺🇸",
                    Code="🇺🇸 US",
                    ForbiddenCharecters="-=:",
                    PlateFormats = new List<PlateFormat>
                    {
                    new PlateFormat
                        {
                            // ForbiddenCharecters here lists only symbols, not letters. With this
                            // many branches, order decides the match: "7ABC123" fails the first
                            // three branches, then the fourth (one or two digits, one to three
                            // letters, one to four digits) takes the whole string before the
                            // branch written for exactly digit, three letters, three digits is
                            // reached.
                            Regex=@"(\d[ABCDEFGHIJKLMNOPQRSTUVWXYZ]{1,1}\d\d[ABCDEFGHIJKLMNOPQRSTUVWXYZ]{1,1}\d)|([\d]{1,1}[ABCDEFGHIJKLMNOPQRSTUVWXYZ]{2,2}[\d]{2,2}[ABCDEFGHIJKLMNOPQRSTUVWXYZ]{1,1})|([ABCDEFGHIJKLMNOPQRSTUVWXYZ]{3,3}[\d]{4,4})|([\d]{1,2}[ABCDEFGHIJKLMNOPQRSTUVWXYZ]{1,3}[\d]{1,4})|([\d]{1,2}[ABCDEFGHIJKLMNOPQRSTUVWXYZ]{1,1}[\d]{1,4}[ABCDEFGHIJKLMNOPQRSTUVWXYZ]{1,1})|([\d]{1,2}[ABCDEFGHIJKLMNOPQRSTUVWXYZ]{1,1}[\d]{1,2}[ABCDEFGHIJKLMNOPQRSTUVWXYZ]{1,1}[\d]{1,2})|([ABCDEFGHIJKLMNOPQRSTUVWXYZ]{3,3}[\d]{3,3})|([\d]{3,3}[ABCDEFGHIJKLMNOPQRSTUVWXYZ]{3,3})|(\d[ABCDEFGHIJKLMNOPQRSTUVWXYZ]{3,3}[\d]{3,3})|([ABCDEFGHIJKLMNOPQRSTUVWXYZ]{4,4}[\d]{2,2})|([ABCDEFGHIJKLMNOPQRSTUVWXYZ]{2,2}[\d]{4,5})|([\d]{6,7})|([ABCDEFGHIJKLMNOPQRSTUVWXYZ]{3,3}[\d]{2,2}[ABCDEFGHIJKLMNOPQRSTUVWXYZ]{1,1})|([ABCDEFGHIJKLMNOPQRSTUVWXYZ]{1,1}[\d]{2,2}[ABCDEFGHIJKLMNOPQRSTUVWXYZ]{3,3})|([ABCDEFGHIJKLMNOPQRSTUVWXYZ]{4,4}[\d]{2,2})|([\d]{4,5}[ABCDEFGHIJKLMNOPQRSTUVWXYZ]{1,2})|([ABCDEFGHIJKLMNOPQRSTUVWXYZ]{1,1}[\d]{3,3}[ABCDEFGHIJKLMNOPQRSTUVWXYZ]{2,2})|([ABCDEFGHIJKLMNOPQRSTUVWXYZ]{2,2}[\d]{2,2}[ABCDEFGHIJKLMNOPQRSTUVWXYZ]{2,2})|([ABCDEFGHIJKLMNOPQRSTUVWXYZ]{3,3}[\d]{4,4})|([ABCDEFGHIJKLMNOPQRSTUVWXYZ]{1,1}[\d]{6,6})|([\d]{3,3}[ABCDEFGHIJKLMNOPQRSTUVWXYZ]{1,1}[\d]{3,3})|([\d]{3,3}[ABCDEFGHIJKLMNOPQRSTUVWXYZ]{2,2}[\d]{1,1})|([ABCDEFGHIJKLMNOPQRSTUVWXYZ]{1,1}[\d]{4,4}[ABCDEFGHIJKLMNOPQRSTUVWXYZ]{1,1})"
                        }
                    }
                }

            };
        }



        /// <summary>
        /// Returns the constructor's list itself in declaration order, typed as IEnumerable, rather
        /// than a copy.
        /// </summary>
        public IEnumerable<Country> GetAll()
        {
            return countries;
        }

        /// <summary>
        /// returana entrada seleccionada por user, en caos de no estar entonces devuleve US
        /// </summary>
        /// <returns></returns>
        public Country GetSelectedCountry()
        {
            // Matches only on Description, by ordinal comparison that ignores case. "germany"
            // finds the Germany entry, but "DE" or a Code string such as "🇩🇪 DE" finds nothing. A
            // null settings.Country compares unequal to every non-null Description, so it also
            // finds nothing.
            Country selected = countries.FirstOrDefault(c => String.Compare(c.Description, settings.Country, StringComparison.OrdinalIgnoreCase) == 0);
            // Reached when settings.Country is null, empty or not a Description in the list.
            if (selected == null)
            {
                // Looks up the fallback by its Description text. With the list built in the
                // constructor, this finds the United States entry, so the method returns null only
                // if that entry's Description no longer reads "United States".
                selected = countries.FirstOrDefault(c => String.Compare(c.Description, "United States", StringComparison.OrdinalIgnoreCase) == 0);
            }
            // The returned Country is the list's own object, so its PlateFormats and other values
            // are the same ones GetAll exposes.
            return selected;
        }


    }
}
