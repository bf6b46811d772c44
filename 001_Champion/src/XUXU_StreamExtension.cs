/*
 * Copies a whole stream into another in 4 KB chunks and returns the number of bytes copied.
 */
using System;
using System.IO;

public static class XUXU_StreamExtension
{
    public static int CopyTo(this Stream source, Stream target)
    {
        // Source/Target 검사
        if (source == null)
        {
            throw new ArgumentNullException("source");
        }

        if (target == null)
        {
            throw new ArgumentNullException("target");
        }

        long srcOldPos = -1;
        int copied = 0; // 실제로 복사된 크기

        int read = 0;
        byte[] bytes = new byte[1024 * 4];

        // A seekable source is rewound to its start and restored to its old position afterwards,
        // so the copy covers the entire stream. A non-seekable source is copied from its current
        // position.
        if (source.CanSeek == true)
        {
            srcOldPos = source.Position;
            source.Seek(0, SeekOrigin.Begin);
        }

        while ((read = source.Read(bytes, 0, bytes.Length)) > 0)
        {
            target.Write(bytes, 0, read);
            copied += read;
        }

        if (srcOldPos > -1)
        {
            source.Seek(srcOldPos, SeekOrigin.Begin);
        }

        return copied;
    }
}
