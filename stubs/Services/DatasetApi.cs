// Stands in for the dataset API (datasets.php) that CSLEngine.fetchDataset and TestingDataset ask for ObveNex CSV text.
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace Services
{
    /// <summary>
    /// Answers the CSV text of datasets/&lt;datasetRequest&gt;.csv beside the assembly (userID is
    /// accepted and not checked). With no id, the first dataset by name; an unknown id is a 404.
    /// </summary>
    internal class DatasetApi
    {
        private static readonly Regex _validID = new Regex("^[A-Za-z0-9_-]+$");

        public string Folder { get; private set; }

        public DatasetApi()
        {
            Folder = Path.Combine(Path.GetDirectoryName(typeof(DatasetApi).Assembly.Location), "datasets");
        }

        public Reply Handle(Request req)
        {
            string id = req.Field("datasetRequest");
            string file = string.IsNullOrEmpty(id) ? defaultFile() : null;
            if (file == null && id != null && _validID.IsMatch(id))
                file = Path.Combine(Folder, id + ".csv");
            if (file == null || !File.Exists(file))
                return Reply.Text(404, "no such dataset: " + (id ?? "(default)"));
            return Reply.Of(200, File.ReadAllText(file), "text/csv; charset=utf-8");
        }

        private string defaultFile()
        {
            if (!Directory.Exists(Folder))
                return null;
            return Directory.GetFiles(Folder, "*.csv").OrderBy(f => Path.GetFileName(f), StringComparer.Ordinal).FirstOrDefault();
        }
    }
}
