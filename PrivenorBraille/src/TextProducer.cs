using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Collections.Generic;

namespace Privenor.Braille
{
    /// <summary>
    /// A class that implements the IProducer interface such that given a stream of input
    /// it produces a text file.
    /// </summary>
    public class TextProducer : IProducer
    {
        /// <summary>
        /// Field and parameter order here has no effect; the constructor sets up state through
        /// Initialize and Reset.
        /// </summary>
        private TextProducerParameters _params;
        private ITextWrapper _wrapper;
        /// <summary>
        /// _page counts the pages already started, and 0 means nothing has been written yet. _line
        /// is the line within the current page, and 0 means the next AddLine opens a new page.
        /// </summary>
        private int _page;
        private int _line;
        private StringBuilder _output;
        private StringBuilder _currentParagraph;
        private LineAlignments _paragraphAlignment;
        private bool _inParagraph;
        private string _leftPadding;
        private string _topPadding;
        private string _sectionTitle;

        public TextProducer(TextProducerParameters parameters)
        {
            // Cloned so that later changes to the caller's parameters leave this producer's layout
            // unchanged.
            _params = (TextProducerParameters)parameters.Clone();
            // Must run before any output, since it builds the wrapper and paddings from the cloned
            // parameters. A negative BindingMargin or HeadingMargin throws here.
            Initialize();
            Reset();
        }

        public void Reset()
        {
            _output = new StringBuilder();
            _currentParagraph = new StringBuilder();
            _paragraphAlignment = LineAlignments.Left;
            _inParagraph = false;
            _page = 0;
            _line = 0;
        }

        public void SetNextSectionTitle(string sectionTitle)
        {
            // Null becomes empty, because the header alignment reads the title's Length.
            _sectionTitle = string.IsNullOrEmpty(sectionTitle) ? string.Empty : sectionTitle;
        }

        public void InsertNewPage()
        {
            if (_inParagraph)
            {
                CommitParagraph();
            }
            // This only takes effect when the next line is added. Page breaks with no text between
            // them therefore collapse into one, and no blank page is emitted.
            _line = 0;
        }

        public void InsertParagraph(LineAlignments alignment)
        {
            if (_inParagraph)
            {
                CommitParagraph();
            }
            _inParagraph = true;
            _paragraphAlignment = alignment;
        }

        public void InsertListItemParagraph(int level, int itemNumber, ListTypes listType)
        {
            if (_inParagraph)
            {
                CommitParagraph();
            }
            _inParagraph = true;
            _paragraphAlignment = LineAlignments.Left;
            // One space per nesting level. The wrapper keeps a paragraph's leading whitespace, so
            // the indent survives wrapping.
            string indent = Repeat(" ", level);
            // The marker replaces {0} in ListItemFormat. A list type not handled here adds neither
            // indent nor marker. A null getter gives an empty marker.
            switch (listType)
            {
                case ListTypes.Bulleted:
                    _currentParagraph.Append(indent + String.Format(_params.ListItemFormat, _params.BulletSign));
                    break;
                case ListTypes.Numeric:
                    _currentParagraph.Append(indent + String.Format(_params.ListItemFormat, GetNumber(itemNumber)));
                    break;
                case ListTypes.AlphabeticalLatin:
                    _currentParagraph.Append(indent + String.Format(_params.ListItemFormat, GetLetter(itemNumber)));
                    break;
                case ListTypes.AlphabeticalArabic:
                    _currentParagraph.Append(indent + String.Format(_params.ListItemFormat, GetArabicLetter(itemNumber)));
                    break;
            }
        }

        public void InsertText(string text, TextStyles style)
        {
            // Text that arrives outside any paragraph opens a left-aligned one.
            if (!_inParagraph)
            {
                InsertParagraph(LineAlignments.Left);
            }
            // Signs go before the run in a fixed order: bold, then italic, then underline. Nothing
            // marks where the style ends. Runs are appended with no separator, so spacing must
            // come from the text itself.
            var prefix = "";
            if (!String.IsNullOrEmpty(_params.BoldSign) && (style & TextStyles.Bold) == TextStyles.Bold)
            {
                prefix += _params.BoldSign;
            }
            if (!String.IsNullOrEmpty(_params.ItalicSign) && (style & TextStyles.Italic) == TextStyles.Italic)
            {
                prefix += _params.ItalicSign;
            }
            if (!String.IsNullOrEmpty(_params.UnderlineSign) && (style & TextStyles.Underline) == TextStyles.Underline)
            {
                prefix += _params.UnderlineSign;
            }
            _currentParagraph.Append(prefix + text);
        }

        /// <summary>
        /// Returns a string representation of the inserted text.
        /// </summary>
        public override string ToString()
        {
            // Commits any open paragraph first, so calling this ends the paragraph in progress.
            CommitParagraph();
            return _output.ToString();
        }

        // Functions that produce alphabet letters.

        public Func<int, string> NumberGetter { get; set; }

        public Func<int, string> ArabicAlphabetGetter { get; set; }

        public Func<int, string> AlphabetGetter { get; set; }

        /// <summary>
        /// Called once, during construction, before CharactersPerLine is set on the result.
        /// </summary>
        protected virtual ITextWrapper CreateWrapper()
        {
            return new TextWrapper();
        }

        #region Private

        private void CommitParagraph()
        {
            if (!_inParagraph)
            {
                return;
            }

            // An empty paragraph wraps to no lines, so without KeepEmptyLines it leaves no trace
            // in the output.
            var lines = _wrapper.Wrap(_currentParagraph.ToString(), _paragraphAlignment);
            foreach (var line in lines)
            {
                AddLine(line);
            }
            if (_params.KeepEmptyLines && lines.Count() == 0)
            {
                AddLine("");
            }


            // Clearing here, together with the _inParagraph guard, keeps a second commit from
            // writing the same text again.
            _currentParagraph.Remove(0, _currentParagraph.Length);
            _inParagraph = false;
            _paragraphAlignment = LineAlignments.Left;
        }

        private void AddLine(string wrappedLine)
        {
            // A page starts on the very first line, and again after a page fills or InsertNewPage
            // resets _line.
            if (_line == 0)
            {
                _page++;
                // Page 1 gets no form feed, so the output never begins with one.
                if (_page > 1)
                {
                    // Add FF char to start new page
                    _output.Append('\f');
                }
                // The header line counts toward LinesPerPage. With 25 lines per page and a header,
                // 24 text lines fit. HeadingMargin newlines are not counted.
                AddHeader();
            }
            _output.Append(_leftPadding);
            _output.AppendLine(wrappedLine);
            _line++;
            if (_params.LinesPerPage > 0 && _line == _params.LinesPerPage)
            {
                // Will force start of new page in next added line.
                // We need two steps as to not print the next section when
                // its being followed by a page break.
                _line = 0;
            }
        }

        private void AddHeader()
        {
            // The top margin is written even when the header itself is suppressed.
            _output.Append(_topPadding);
            // Page 1 follows only FirstPageHeader. OddPageHeader applies from page 3 on.
            var odd = _page % 2 == 1;
            if ((_page == 1 && !_params.FirstPageHeader) ||
                (_page > 1 && ((odd && !_params.OddPageHeader) || (!odd && !_params.EvenPageHeader))))
            {
                return;
            }
            // A disabled part becomes empty, but the header line is still written and still
            // counted.
            var pageNumber = _params.HeaderPageNumber ? GetNumber(_page) : String.Empty;
            var sectionTitle = _params.HeaderSectionTitle ? _sectionTitle : String.Empty;
            _output.Append(_leftPadding);
            _output.AppendLine(_wrapper.Align(sectionTitle, pageNumber));
            _line++;
        }

        private void Initialize()
        {
            _wrapper = CreateWrapper();
            _wrapper.CharactersPerLine = _params.CharactersPerLine;
            // The binding margin is written before every line, header lines included.
            _leftPadding = Repeat(" ", _params.BindingMargin);
            _topPadding = Repeat(Environment.NewLine, _params.HeadingMargin);
            _sectionTitle = String.Empty;
        }

        private string Repeat(string text, int count)
        {
            // A count of 0 gives an empty string. A negative count makes Enumerable.Range throw
            // ArgumentOutOfRangeException.
            return String.Join("", Enumerable.Range(0, count).Select(n => text).ToArray());
        }

        // Helper methods

        private string GetNumber(int pageNumber)
        {
            if (NumberGetter == null)
            {
                return String.Empty;
            }
            return NumberGetter(pageNumber);
        }

        private string GetArabicLetter(int letterId)
        {
            if (ArabicAlphabetGetter == null)
            {
                return String.Empty;
            }
            return ArabicAlphabetGetter(letterId);
        }

        private string GetLetter(int letterId)
        {
            if (AlphabetGetter == null)
            {
                return String.Empty;
            }
            return AlphabetGetter(letterId);
        }

        #endregion Private
    }

    /// <summary>
    /// A text producer that produces a transactional result, that is, a result that can only
    /// be obtained after the remote translation service returns it. After inserting text into
    /// the producer, the service immediately produces a temporary result that contains the
    /// text in whatever form it had. Preferably, the IProducer implementing classs will defer
    /// their work until after the service produces the transactional string at which point the
    /// producer builds the final result and returns it from ToString().
    /// </summary>
    public class TransactionalTextProducer : IProducer
    {
        private ITranslationService _service;
        private IProducer _realProducer;
        /// <summary>
        /// Calls are replayed in order against the real producer once translations exist. Each text
        /// or title command takes the next translated string, so the service must return exactly
        /// one result per request, in request order.
        /// </summary>
        private List<Action<IEnumerator<string>>> _commands;
        /// <summary>
        /// Requests sent to the service since its translations were last read.
        /// </summary>
        private int _requested;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="realProducer">The actual final producer that should construct the result.</param>
        /// <param name="service">The translation serivce that wil provide it.</param>
        public TransactionalTextProducer(IProducer realProducer, ITranslationService service)
        {
            _realProducer = realProducer;
            _service = service;
            _commands = new List<Action<IEnumerator<string>>>();
        }

        #region IProducer pass-through methods

        public void InsertNewPage()
        {
            // Structural calls carry no text and take nothing from the enumerator.
            _commands.Add(itr => _realProducer.InsertNewPage());
        }

        public void InsertListItemParagraph(int level, int itemNumber, ListTypes listType)
        {
            _commands.Add(itr => _realProducer.InsertListItemParagraph(level, itemNumber, listType));
        }

        public void InsertParagraph(LineAlignments alignment)
        {
            _commands.Add(itr => _realProducer.InsertParagraph(alignment));
        }

        public void Reset()
        {
            // The service still holds the requests already sent, so the replay first reads and
            // drops their translations. The real producer starts over too.
            var stale = _requested;
            _commands.Clear();
            _commands.Add(itr => { for (int i = 0; i < stale; i++) itr.MoveNext(); });
            _realProducer.Reset();
        }

        #endregion

        #region IProducer recording methods

        public void InsertText(string text, TextStyles style)
        {
            // Requested at once, so the request order matches the order in which the replayed
            // commands read results.
            _service.RequestTranslationOf(text);
            _requested++;
            _commands.Add(itr => {
                itr.MoveNext();
                _realProducer.InsertText(itr.Current, style);
            });
        }

        public void SetNextSectionTitle(string title)
        {
            _service.RequestTranslationOf(title);
            _requested++;
            _commands.Add(itr => {
                    itr.MoveNext();
                    _realProducer.SetNextSectionTitle(itr.Current);
            });
        }

        public override string ToString()
        {
            // Translation of everything queued happens when this enumerator first advances, which
            // the replay below triggers.
            var enumerator = _service.GetTranslatedStrings().GetEnumerator();
            foreach (var command in _commands)
            {
                command(enumerator);
            }
            // Replayed once only; a later call gives the same result.
            _commands.Clear();
            _requested = 0;
            return _realProducer.ToString();
        }

        #endregion
    }


    /// <summary>
    /// Configuration parameters for the text output producer.
    /// </summary>
    public class TextProducerParameters : ICloneable
    {

        private int _linesPerPage;
        private int _charactersPerLine;

        /// <summary>
        /// How many lines will there be in a single sheet of paper.
        /// 
        /// Set to zero to have one long page with no wrapping.
        /// </summary>
        public int LinesPerPage
        {
            get { return _linesPerPage; }
            set {
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException();
                }
                _linesPerPage = value;
            }
        }

        /// <summary>
        /// How many characters should there be in a single line.
        /// 
        /// Set to zero to have an infinite line that won't be wrapped.
        /// </summary>
        public int CharactersPerLine
        {
            get { return _charactersPerLine; }
            set {
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException();
                }
                _charactersPerLine = value;
            }
        }

        /// <summary>
        /// Whether to include paragraphs that are currently empty in the text file at all.
        /// </summary>
        public bool KeepEmptyLines { get; set; }

        /// <summary>
        /// Specifies how many lines should be blank before the first page header.
        /// </summary>
        public int HeadingMargin { get; set; }

        /// <summary>
        /// Specifies how many spaces to use as a binding margin (left) on all lines.
        /// </summary>
        public int BindingMargin { get; set; }

        /// <summary>
        /// Indicates whether the first page should have a header or not.
        /// </summary>
        public bool FirstPageHeader { get; set; }

        /// <summary>
        /// Indicates whether odd pages should have headers or not.
        /// </summary>
        public bool OddPageHeader { get; set; }

        /// <summary>
        /// Indicates whether even pages should have headers or not.
        /// </summary>
        public bool EvenPageHeader { get; set; }

        /// <summary>
        /// Indicates whether the current page number should appear in the header.
        /// </summary>
        public bool HeaderPageNumber { get; set; }
        
        /// <summary>
        /// Indicates whether the section title (as inserted by SetNextSectionTitle()) 
        /// should appear in the header.
        /// </summary>
        public bool HeaderSectionTitle { get; set; }

        /// <summary>
        /// The sign that should be inserted before each list item.
        /// </summary>
        public string BulletSign { get; set; }
    
        /// <summary>
        /// The sign that should be inserted before bolded text.
        /// </summary>
        public string BoldSign { get; set; }

        /// <summary>
        /// The sign that should be inserted before italic text.
        /// </summary>
        public string ItalicSign { get; set; }

        /// <summary>
        /// The sign that should be inserted before underlined text.
        /// </summary>
        public string UnderlineSign { get; set; }

        /// <summary>
        /// The format specifier that'll be applied to list item signs.
        /// </summary>
        public string ListItemFormat { get; set; }
    
    
        /// <inheritdoc/>
        public object Clone()
        {
            // Every setting is copied; TextProducer relies on this to stay isolated from later
            // edits.
            return new TextProducerParameters()
            {
                LinesPerPage = this.LinesPerPage,
                CharactersPerLine = this.CharactersPerLine,
                HeadingMargin = this.HeadingMargin,
                BindingMargin = this.BindingMargin,
                FirstPageHeader = this.FirstPageHeader,
                OddPageHeader = this.OddPageHeader,
                EvenPageHeader = this.EvenPageHeader,
                HeaderPageNumber = this.HeaderPageNumber,
                HeaderSectionTitle = this.HeaderSectionTitle,
                BulletSign = this.BulletSign,
                BoldSign = this.BoldSign,
                ItalicSign = this.ItalicSign,
                UnderlineSign = this.UnderlineSign,
                ListItemFormat = this.ListItemFormat,
                KeepEmptyLines = this.KeepEmptyLines,
            };
        }
    }


    /// <summary>
    /// A translation service that queues strings and translates them through the legacy tools.
    /// </summary>
    public class LegacyTranslationService : ITranslationService
    {
        private LegacyToolsInterface _tools;
        /// <summary>
        /// Texts queued since the last translation, kept in request order.
        /// </summary>
        private List<string> _requests;

        public LegacyTranslationService(string toolsPath)
        {
            _tools = new LegacyToolsInterface(toolsPath);
            _requests = new List<string>();
        }

        public void RequestTranslationOf(string str)
        {
            // Results come back one line each, so a line break inside a request goes as a space.
            _requests.Add(str.Replace("\r\n", " ").Replace('\r', ' ').Replace('\n', ' '));
        }

        public string GetTranslationOfLatinLetter(int letter)
        {
            // Letter ids are 1-based here and the tools take 0-based indexes, so letter 1 is
            // passed as 0.
            return _tools.GetLatinLetter(letter - 1);
        }

        public string GetTranslationOfArabicLetter(int letter)
        {
            return _tools.GetArabicLetter(letter - 1);
        }

        public string GetTranslationOfNumber(int number)
        {
            return _tools.GetTranslatedNumber(number);
        }

        /// <summary>
        /// As an iterator, nothing below runs until the first MoveNext. The queue is read and
        /// cleared at that point, not when this method is called.
        /// </summary>
        public IEnumerable<string> GetTranslatedStrings()
        {
            // Requests are sent as one newline-separated text, and the result is read back line by
            // line.
            var inputs = String.Join(Environment.NewLine, _requests.ToArray());
            var results = string.Empty;
            // GradeLevel 0 translates by Language. Any other grade takes the graded Arabic path,
            // which does not use Language.
            if (GradeLevel == 0)
            {
                results = _tools.Translate(inputs, Language);
            }
            else
            {
                results = _tools.TranslateAndGradeArabic(inputs, GradeLevel);
            }
            _requests.Clear();
            TextReader reader = new StringReader(results);
            var line = string.Empty;

            while ((line = reader.ReadLine()) != null)
            {
                yield return line;
            }
            yield break;
        }

        public Languages Language { get; set; }

        public int GradeLevel { get; set; }

        
        #region ITranslationService Members

        public string BoldSign { get; set; }

        public string UnderlineSign { get; set; }

        public string ItalicSign { get; set; }

        public string BulletSign { get; set; }

        #endregion
    }
}
