/*
 * Translates between five form-style fields and one search query string, in both directions.
 * ToSearchString tokenizes each field and adds the syntax its role needs: a leading # for
 * hashtags, surrounding quotes for the phrase, OR between alternatives and a leading - for
 * exclusions. It then joins the groups in a fixed order: required terms, then alternatives, then
 * exclusions. FromSearchString tokenizes a query the same way and sorts each token back into a
 * field by its prefix and by whether an OR sits next to it. Both methods first turn curly double
 * quotes into straight ones, so either kind marks a phrase.
 */
using System;
using System.Collections.Generic;

using System.Text.RegularExpressions;

namespace CaldeNor
{
    public class EasySearch
    {
        public String All { get; set; }
        public String Any { get; set; }
        public String Hashtag { get; set; }
        public String Quoted { get; set; }
        public String None { get; set; }

        /// <summary>
        /// Returns an empty string when every field is null or whitespace. For example, All "cat",
        /// Any "dog or fish" and None "bird" give "cat dog OR fish -bird".
        /// </summary>
        public String ToSearchString()
        {
            List<String> and_terms = new List<string>();
            List<String> or_terms = new List<string>();
            List<String> not_terms = new List<string>();

            var fancy_quote = new Regex("(“|”)", RegexOptions.Compiled);

            String searchTerm = "";


            if (!String.IsNullOrWhiteSpace(this.All))
            {
                // The pattern yields either a run of characters with no whitespace or quotes, or a
                // whole double-quoted phrase, so red "big dog" gives red and "big dog". A lone
                // unmatched quote is dropped, and the text after it is read as plain words.
                MatchCollection matches = Regex.Matches(fancy_quote.Replace(this.All, "\"").Trim(), "[^\\s\"]+|\"[^\"]+\"");
                for (int i = 0; i < matches.Count; ++i)
                {
                    String term = matches[i].Value;
                    if (!String.IsNullOrWhiteSpace(term))
                    {
                        and_terms.Add(term);
                    }
                }
            }

            if (!String.IsNullOrWhiteSpace(this.Hashtag))
            {
                // split into words and add # to all words 
                string hashtag_text = fancy_quote.Replace(this.Hashtag, "\"").Trim();
                // The capture group makes Split also return the whitespace runs themselves, and
                // the whitespace check below discards them. Quotes are not delimiters here, so a
                // quote character stays inside its tag.
                string[] tags = Regex.Split(hashtag_text, @"(\s+)");
                foreach (string tag in tags)
                {
                    if (!String.IsNullOrWhiteSpace(tag))
                    {
                        if (tag[0] != '#')
                        {
                            and_terms.Add("#" + tag);
                        }
                        else
                        {
                            and_terms.Add(tag);
                        }
                    }
                }
            }

            if (!String.IsNullOrWhiteSpace(this.Quoted))
            {
                String corrected = fancy_quote.Replace(this.Quoted, "\"").Trim();
                // The whole field becomes one phrase term: "big dog" is kept as typed, while big
                // dog becomes "big dog".
                if (corrected.IndexOf('"') >= 0)
                {
                    // user put their own quotes in, so don't add more
                    and_terms.Add(corrected);
                }
                else
                {
                    and_terms.Add("\"" + corrected + "\"");
                }
            }

            if (!String.IsNullOrWhiteSpace(this.Any))
            {
                MatchCollection matches = Regex.Matches(fancy_quote.Replace(this.Any, "\"").Trim(), "[^\\s\"]+|\"[^\"]+\"");
                for (int i = 0; i < matches.Count; ++i)
                {
                    String term = matches[i].Value;
                    // A literal or is dropped in any letter case, because these terms are joined
                    // with OR below and keeping it would give dog OR or OR fish.
                    if (!String.IsNullOrWhiteSpace(term) && term.ToLower() != "or")
                    {
                        or_terms.Add(term);
                    }
                }
            }

            if (!String.IsNullOrWhiteSpace(this.None))
            {
                MatchCollection matches = Regex.Matches(fancy_quote.Replace(this.None, "\"").Trim(), "[^\\s\"]+|\"[^\"]+\"");
                for (int i = 0; i < matches.Count; ++i)
                {
                    String term = matches[i].Value;
                    if (!String.IsNullOrWhiteSpace(term))
                    {
                        // Terms that already start with - are kept as they are, so -bird does not
                        // become --bird.
                        if (term[0] != '-')
                        {
                            not_terms.Add("-" + term);
                        }
                        else
                        {
                            not_terms.Add(term);
                        }
                    }
                }
            }

            if (and_terms.Count > 0)
            {
                searchTerm = string.Join(' ', and_terms.ToArray());
            }
            if (or_terms.Count > 0)
            {
                // A group gets a leading space only when something comes before it, so the result
                // never starts with a space.
                if (String.IsNullOrWhiteSpace(searchTerm))
                {
                    searchTerm = string.Join(" OR ", or_terms.ToArray());
                }
                else
                {
                    searchTerm += " " + string.Join(" OR ", or_terms.ToArray());
                }
            }
            if (not_terms.Count > 0)
            {
                if (String.IsNullOrWhiteSpace(searchTerm))
                {
                    searchTerm = string.Join(' ', not_terms.ToArray());
                }
                else
                {
                    searchTerm += " " + string.Join(' ', not_terms.ToArray());
                }
            }
            return searchTerm;

        }

        /// <summary>
        /// Returns null for a null or whitespace query. Hashtags lose their #, exclusions their -,
        /// and the phrase its quotes, so "cat dog OR fish -bird" yields All cat, Any "dog fish" and
        /// None bird. Fields that get no terms are empty strings, not null.
        /// </summary>
        public static EasySearch FromSearchString(string search_term)
        {
            if (string.IsNullOrWhiteSpace(search_term))
            {
                return null;
            }

            List<String> and_terms = new List<String>();
            List<String> or_terms = new List<String>();
            List<String> hashtags = new List<String>();
            List<String> quoted = new List<String>();
            List<String> not_terms = new List<String>();

            search_term = (new Regex("(“|”)", RegexOptions.Compiled)).Replace(search_term, "\"");

            MatchCollection matches = Regex.Matches(search_term, @"[^\s""]+|""[^""]+""");

            // Set by a standalone - token so that the next token is excluded even when whitespace
            // separates it from the -.
            bool op_not = false;


            for (int i = 0; i < matches.Count; ++i)
            {
                String term = matches[i].Value;
                // OR tokens are not terms themselves; they only matter through the neighbour
                // checks below.
                if (term.ToLower() == "or")
                {
                    continue;
                }
                else if (term == "-")
                {
                    op_not = true;
                    continue;

                }

                //don't trim quoted terms as trailing spaces have been found on the server.
                String prefix = term.Substring(0, 1);
                // The checks run in order: exclusion wins over OR membership, which wins over the
                // phrase and hashtag tests. A token after a lone - is stored unchanged, while a
                // -term token loses its first character.
                if (prefix == "-" || op_not)
                {
                    if (op_not)
                    {
                        not_terms.Add(term);
                    }
                    else
                    {
                        not_terms.Add(term.Substring(1));
                    }
                    op_not = false;
                }
                else if ((i > 0 && matches[i - 1].Value.ToLower() == "or")
                  || (i < (matches.Count - 1) && matches[i + 1].Value.ToLower() == "or"))
                {
                    // or
                    or_terms.Add(term);
                }
                else if (prefix == "\"" && quoted.Count <= 0)
                {
                    // quoted phrase
                    quoted.Add(term.Replace("\"", ""));
                }
                else if (prefix == "#")
                {
                    // hashtag
                    hashtags.Add(term.Substring(1));
                }
                else
                {
                    and_terms.Add(term);
                }
            }

            return new EasySearch
            {
                All = string.Join(' ', and_terms.ToArray()),
                Any = string.Join(' ', or_terms.ToArray()),
                Hashtag = string.Join(' ', hashtags.ToArray()),
                Quoted = string.Join(' ', quoted.ToArray()),
                None = string.Join(' ', not_terms.ToArray())
            };
        }
    }
}
