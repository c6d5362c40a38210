/*
 * Declares option values grouped by Options1, Options2 and Options3 prefixes.
 */
namespace WebApiTvt {
	public enum Options {
		Options1,
		Options1_global,
		Options1_SpecialPDF,

		Options2,
		Options2_noclones,
		Options2_qrd_human,
		Options2_qrd_veterinary,

		Options3,
		Options3_global,
		Options3_nohyphenations,
	}
}
