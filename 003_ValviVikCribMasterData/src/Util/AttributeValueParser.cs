/*
 * Classifies attribute text as integer, decimal or fraction with a character-by-character state
 * machine and converts it to a decimal. ParseValue must run first: it sets _nGuessType (0 not
 * numeric, 1 integer, 2 decimal, 3 fraction), gathers the numeric text in _strValue, and splits
 * fractions into whole, numerator and denominator parts that GetDecimalEquivalent then combines.
 * Once a number is complete, a non-numeric character starts a suffix that takes the rest of the
 * text without changing the type. An invalid character sets type 0 and makes _strValue the whole
 * input.
 */
using System;
using System.Diagnostics;

namespace ValviVik.CribMaster.Data.Util
{
	public class AttributeValueParser
	{
        /// <summary>
        /// idle holds only before the first ParseValue; end makes the loop stop early.
        /// </summary>
        private enum ParseState
        {
            idle,
            start,
            sign,
            number,
            possiblefraction,
            possibledecimal,
            indenominator,
            indecimal,
            suffix,
            possiblelargefraction,
            end
        };

		/// <summary>
		/// Read by ValidateValue after ParseValue has run; a new parser starts at 0.
		/// </summary>
		public int _nGuessType;
		public string _strValue;

        private string _strSuffix;
		private string _strNumerator;
		private string _strDenominator;
		private string _strWholeNumber;

        private ParseState _nState;

		public AttributeValueParser()
		{
			_nState = ParseState.idle;
		}

		/// <summary>
		/// Converts the parsed text according to its type. A failed TryParse leaves 0, so an
		/// integer outside int range, or a lone ".", gives 0; Decimal.TryParse follows the current
		/// culture.
		/// </summary>
		public decimal? GetDecimalEquivalent()
		{
			decimal? vFValue;

			switch (_nGuessType)
			{
				case 0: vFValue = null; break; // value is already invalid because we will have already tested it
				case 1: 
				{
					int dValue;

					int.TryParse(_strValue, out dValue);
					vFValue = (Decimal)dValue;

					break;
				}

				case 2: 
				{ 
					Decimal dValue;

					Decimal.TryParse(_strValue, out dValue);

					vFValue = dValue;
					break; 
				}

				case 3:
				{
					int nWholeNumber = 0;
					int nNumerator = 0;
					int nDenominator = 0;

					int.TryParse(_strWholeNumber, out nWholeNumber);
					int.TryParse(_strNumerator, out nNumerator);
					int.TryParse(_strDenominator, out nDenominator);

					// Example: "1 3/4" gives 1 + 0.75 = 1.75, and "-1 3/4" gives -1 - 0.75 =
					// -1.75, so the fraction always adds to the magnitude. "3/8" has an empty
					// whole part, which parses as 0 and gives 0.375. A zero denominator gives 0.
					if (nDenominator != 0)
						vFValue = _strWholeNumber.StartsWith("-")
							? nWholeNumber - ((decimal)nNumerator / (decimal)nDenominator)
							: nWholeNumber + ((decimal)nNumerator / (decimal)nDenominator);
					else
						vFValue = 0.0m;

					break;
				}

				default: System.Diagnostics.Debug.Assert(false); vFValue = null; break;
			} // switch

			return vFValue;
		}

		/// <summary>
		/// Trace: "12" ends in number, giving type 1; "-3.5" passes through sign, number,
		/// possibledecimal and indecimal, giving type 2; "abc" fails at start, giving type 0.
		/// </summary>
		public void ParseValue(string pszValue)
		{
			_nState = ParseState.start;
			_strValue = string.Empty;

			_strNumerator = string.Empty;
			_strDenominator = string.Empty;
			_strWholeNumber = string.Empty;

			for (int i = 0; i < pszValue.Length; i++)
			{
				char b = pszValue[i];

				switch (_nState)
				{
					case ParseState.start:
					{
						if (b == '-' || b == '+')
						{
							_nState = ParseState.sign;
							_strValue += b;
						}
						else if (b == '.')
						{
							_strValue += b;
							_nState = ParseState.possibledecimal;
						}
						else if (Char.IsDigit(b))
						{
							_nState = ParseState.number;
							_strValue += b;
						}
						else
						{
							_nGuessType = 0;
							_strValue = pszValue;
							_nState = ParseState.end;
						}

						break;
					}

					case ParseState.sign:
					{
						if (Char.IsDigit(b))
						{
							_nState = ParseState.number;
							_strValue += b;
						}
						else
						{
							_nGuessType = 0;
							_strValue = pszValue;
							_nState = ParseState.end;
						}

						break;
					}

					case ParseState.number:
					{
						if (Char.IsDigit(b))
						{
							_strValue += b;
						}
						else if (b == ' ' || b == '-')
						{
							// A space or dash after digits may start a mixed fraction such as "1
							// 3/4" or "1-3/4", so the digits read so far become the whole part.
							_strWholeNumber = _strValue;
							_strValue += b;
							_nState = ParseState.possiblelargefraction;
						}
						else if (b == '/')
						{
							_strNumerator = _strValue;

							_strValue += b;
							_nState = ParseState.possiblefraction;
						}
						else if (b == '.')
						{
							_strValue += b;
							_nState = ParseState.possibledecimal;
						}
						else
						{
							_nGuessType = 1;
							_nState = ParseState.suffix;
							_strSuffix += b;
						}

						break;
					}

					case ParseState.possiblelargefraction:
					{
						if (Char.IsDigit(b))
						{
							_strValue += b;
							_strNumerator += b;
						}
						else if (b == '/')
						{
							_strValue += b;
							_nState = ParseState.possiblefraction;
						}
						else if (String.IsNullOrEmpty(_strNumerator))
						{
							_nGuessType = 1;
							_strSuffix += b;
							_nState = ParseState.suffix;
						}
						else
						{
							_nGuessType = 0;
							_strValue = pszValue;
							_nState = ParseState.end;
						}
						break;
					}

					case ParseState.possiblefraction:
					{
						if (Char.IsDigit(b))
						{
							_strValue += b;
							_strDenominator += b;
							_nState  = ParseState.indenominator;
						}
						else
						{
							_nGuessType = 0;
							_strValue = pszValue;
							_nState = ParseState.end;
						}
						break;
					}

					case ParseState.possibledecimal:
					{
						if (Char.IsDigit(b))
						{
							_strValue += b;

							_nState = ParseState.indecimal;
						}
						else
						{
							_nGuessType = 0;
							_strValue = pszValue;
							_nState = ParseState.end;
						}

						break;
					}

					case ParseState.indenominator:
					{
						if (Char.IsDigit(b))
						{
							_strDenominator += b;
							_strValue += b;
						}
						else if (b == '/')
						{
							// A second slash, as in "1/2/3", makes the text invalid.
							_nGuessType = 0;
							_strValue = pszValue;
							_nState = ParseState.end;
						}
						else
						{
							_nGuessType = 3;
							_strSuffix += b;
							_nState = ParseState.suffix;
						}
						break;
					}

					case ParseState.indecimal:
					{
						if (Char.IsDigit(b))
						{
							_strValue += b;
						}
						else 
						{
							_nGuessType = 2;
							_strSuffix += b;
							_nState = ParseState.suffix;
						}
						break;
					}

					case ParseState.suffix:
					{
						_strSuffix += b;

						break;
					}

					case ParseState.end:
						break;

					default: System.Diagnostics.Debug.Assert(false); break;
				}

				if (_nState == ParseState.end)
					break;
			}

			// Text that ends partway through a pattern is classified by the state it stopped in:
			// "5." counts as decimal, "5/" and a lone sign as invalid, "10 " as integer and "10 3"
			// as invalid. Empty input leaves the state at start, which no case here handles, so
			// _nGuessType keeps its earlier value.
			if (_nState != ParseState.end)
			{
				switch (_nState)
				{
					case ParseState.sign:
						_nGuessType = 0;
						break;

					case ParseState.number:
						_nGuessType = 1;
						break;

					case ParseState.possiblefraction:
						_nGuessType = 0;
						break;

					case ParseState.possibledecimal:
						_nGuessType = 2;
						break;

					case ParseState.indenominator:
						_nGuessType = 3;
						break;

					case ParseState.indecimal:
						_nGuessType = 2;
						break;

					case ParseState.possiblelargefraction:
						_nGuessType = String.IsNullOrEmpty(_strNumerator) ? 1 : 0;
						break;
				}
			}
		}
	}
}
