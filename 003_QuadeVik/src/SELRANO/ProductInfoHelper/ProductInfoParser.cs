/*
 * Scrapes download entries from an HTML page with HtmlAgilityPack and turns each into a
 * ProductInfo with a name, a four-part version, a release tag and a link. Each entry is a div with
 * a fixed inline style. Entries whose h3 title lacks one of two accepted prefixes are skipped, and
 * an exception inside an entry drops only that entry. Two title families are split on spaces and
 * inserted at the front, while the rest are appended. The entries are then grouped by name, each
 * group is reduced with ProductInfo's own ordering, and every group after the first is sorted by
 * name.
 */
using DalvoLia;
using HtmlAgilityPack;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace SELRANO.ProductInfoHelper {
    public class ProductInfoParser {

        public static List<ProductInfo> ParseProducts(string url, string html) {
            var doc = new HtmlDocument();
            doc.LoadHtml(html);
            List<ProductInfo> products = new List<ProductInfo>();


            // The XPath matches the style attribute text exactly, so any change in spacing yields
            // no nodes and an empty list.
            var productNodes = doc.DocumentNode.SelectNodes("//div[@style='position:relative; visibility:visible']");
            if (productNodes == null) {
                //If there are no products, return an empty list
                return products;
            }

            foreach (var node in productNodes) {
                try {
                    var titleNode = node.SelectSingleNode(".//h3");
                    var linkNode = node.SelectSingleNode(".//a[@href]");

                    if (titleNode == null || linkNode == null)
                        continue;

                    string title = titleNode.InnerText.Trim();
                    if (!title.StartsWith("BrateVik", StringComparison.OrdinalIgnoreCase) &&
                        !title.StartsWith("XProtect Smart Client", StringComparison.OrdinalIgnoreCase))
                        continue;


                    // Match last version-like string
                    var versionMatches = Regex.Matches(title, @"(?:Version\s*)?(\d+\.\d+(?:\.\d+){0,2})(?:\.X(\.X)?)?\s*(R\d+)?", RegexOptions.IgnoreCase);
                    string version = "";
                    string RVersion = "";
                    if (versionMatches.Count > 0) {
                        var lastVersion = versionMatches[versionMatches.Count - 1];
                        version = NormalizeVersion(lastVersion.Groups[1].Value);
                        RVersion = lastVersion.Groups[3].Value;
                    }

                    // Remove "BrateVik - " prefix and last version match from title
                    string cleanTitle = Regex.Replace(title, @"^BrateVik\s*-\s*", "");
                    string versionFullText1 = "";
                    if (versionMatches.Count > 0) {
                        // Removes every occurrence of the last match text, with an optional dash
                        // or colon before it; "Tool 2.1 for 24.2.1 R2" becomes "Tool 2.1 for".
                        versionFullText1 = versionMatches[versionMatches.Count - 1].Value.Trim();
                        cleanTitle = Regex.Replace(cleanTitle, @"\s*[-:]?\s*" + Regex.Escape(versionFullText1), "", RegexOptions.IgnoreCase).Trim();
                    }
                    //Remove end - if version removed
                    cleanTitle = Regex.Replace(cleanTitle, @"-\s*$", "").Trim();

                    // The literals contain two spaces before the dash, so a single-spaced variant
                    // is left unchanged.
                    cleanTitle = cleanTitle.Replace("Control Room  - ", "");
                    cleanTitle = cleanTitle.Replace("Toolbox  - ", "");
                    // Ugly bypass for hardcode management client
                    if (cleanTitle.StartsWith("XProtect Smart Client")) {
                        // Split the string at spaces
                        var parts = cleanTitle.Split(' ');

                        // Extract the product name and version number
                        string product = parts[0] + " " + parts[1] + " " + parts[2];
                        version = parts[4].Substring(2, 2) + "." + parts[5].Substring(1, 1) + ".0.0";
                        RVersion = parts[5];


                        var pi = new DalvoLia.ProductInfo() {
                            Name = product,
                            Version = version,
                            RVersion = RVersion,
                            Url = url + linkNode.GetAttributeValue("href", "")
                        };
                        // Inserted at index 0, so the last such entry found leads the list;
                        // grouping keeps it as the first group.
                        products.Insert(0, pi);
                    }
                    else if (cleanTitle.StartsWith("Siveillance Video Client")) {
                        var parts = cleanTitle.Split(' ');
                        // Extract the product name and version number
                        string product = parts[0] + " " + parts[1] + " " + parts[2];
                        // Same word positions and example as the branch above.
                        version = parts[4].Substring(2, 2) + "." + parts[5].Substring(1, 1) + ".0.0";
                        RVersion = parts[5];


                        var pi = new DalvoLia.ProductInfo() {
                            Name = product,
                            Version = version,
                            RVersion = RVersion,
                            Url = url + linkNode.GetAttributeValue("href", "")
                        };
                        products.Insert(0, pi);
                    }
                    else {
                        // Any other title keeps its page order behind the entries inserted at the
                        // front.
                        products.Add(new ProductInfo {
                            Name = cleanTitle,
                            Version = version,
                            RVersion = RVersion,
                            Url = url + linkNode.GetAttributeValue("href", "")
                        });
                    }

                } catch (Exception ex) {
                }
            }

            // Remove duplicates
            var groupedByName = products
    .GroupBy(p => p.Name)
    .Select(g => g.Max())
    .ToList();

            // GroupBy keeps the order in which names first appear, so this is the group of
            // products[0]; g.Max() depends on the comparison ProductInfo defines.
            var firstOne = groupedByName
                .FirstOrDefault();


          // Only the groups after the first are sorted, by name and ignoring case; the first group
          // is put back at the front below.
          var otherSorted = groupedByName  
                .Skip(1)
                .OrderBy(p => p.Name, StringComparer.OrdinalIgnoreCase)
                .ToList();

           
            // With no products the lists are empty and the empty list is returned.
            if (firstOne != null) {
                otherSorted.Insert(0, firstOne);
                return otherSorted;
            }
            else {
                return otherSorted;
            }

        }

        private static string NormalizeVersion(string raw) {
            if (string.IsNullOrEmpty(raw))
                return "0.0.0.0";

            // Remove trailing ".X" parts
            raw = Regex.Replace(raw, @"(\.X)+$", "");
            raw = raw.Replace(".X", "");

            // Split and pad to 4
            var parts = raw.Split('.')
                
                .Where(p => !string.IsNullOrWhiteSpace(p))
                .Select(p => {
                    int num;
                    return int.TryParse(p, out num) ? num : 0;
                }).ToList();

            while (parts.Count < 4)
                parts.Add(0);

            return string.Join(".", parts.Take(4));
        }


    }
}
