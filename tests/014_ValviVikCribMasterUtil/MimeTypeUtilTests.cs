using System;
using System.IO;
using ValviVik.CribMaster.Util;
using Xunit;

namespace ValviVik.Tests.Util
{
    // Content sniffing P/Invokes urlmon FindMimeFromData, which exists only on Windows; these
    // tests cover the extension mapping and the paths that run before or without it.
    public class MimeTypeUtilTests
    {
        [Fact]
        public void MappingAnswersByExtensionWithoutOpeningTheFile()
        {
            Assert.Equal("application/pdf", MimeTypeUtil.CheckType("no-such-dir/report.pdf", true));
            Assert.Equal("application/excel", MimeTypeUtil.CheckType("no-such-dir/export.Xls97", true));
        }

        [Fact]
        public void UnmappedOrUnaskedExtensionsFallThroughToReadingTheFile()
        {
            Assert.Throws<FileNotFoundException>(() => MimeTypeUtil.CheckType("no-such-file.zzz", true));
            Assert.Throws<FileNotFoundException>(() => MimeTypeUtil.CheckType("no-such-file.pdf"));
        }

        [Fact]
        public void NullBufferGivesTheMessageInsteadOfThrowing()
        {
            Assert.Equal(new ArgumentNullException("buffer").Message, MimeTypeUtil.CheckType((byte[])null));
        }
    }
}
