/*
 * Keeps a list of visitors and one AsGpsComposit that the visitors reach through the public
 * m_gpsComposit field. accept adds a visitor, and doVisit calls visit on each visitor in the order
 * added, passing this object. flush swaps in a new, empty AsGpsComposit.
 */
using System;
using IKVM.Attributes;
using IKVM.Runtime;
using java.io;
using java.lang;
using java.nio;
using java.nio.channels;
using java.nio.charset;
using java.util;

namespace jp.mivalia.qualator.gpsutils {
    public class AutoStatusElements : java.lang.Object
    {
        [LineNumberTable(new byte[] { 159, 153, 232, 77, 231, 93, 231, 24, 139, 139, 139, 139 })]
        public AutoStatusElements()
        {
            // Both fields are cleared and then created, so each instance starts with an empty
            // visitor list and its own composite.
            this.m_visitors = null;
            this.m_gpsComposit = null;
            if (this.m_visitors == null)
            {
                this.m_visitors = new java.util.ArrayList();
            }
            if (this.m_gpsComposit == null)
            {
                this.m_gpsComposit = new AsGpsComposit();
            }
        }

        [LineNumberTable(new byte[] { 159, 169, 139, 129, 109 })]
        public virtual void accept(ASVisitor visitor)
        {
            if (this.m_visitors == null)
            {
                return;
            }
            // A visitor added twice is kept twice and visited twice.
            this.m_visitors.add(visitor);
        }

        [LineNumberTable(new byte[] { 159, 178, 139, 129, 96, 135, 114, 231, 61, 242, 69 })]
        public virtual void doVisit()
        {
            if (this.m_visitors == null)
            {
                return;
            }
            for (int i = 0; i < this.m_visitors.size(); i++)
            {
                ASVisitor aSVisitor = (ASVisitor)this.m_visitors.get(i);
                aSVisitor.visit(this);
            }
        }

        [LineNumberTable(new byte[] { 0, 107 })]
        public virtual void flush()
        {
            // The new composite has default settings: filtered mode, no work file and an empty
            // logger address. Settings made on the previous composite are not carried over.
            this.m_gpsComposit = new AsGpsComposit();
        }

        public AsGpsComposit m_gpsComposit;

        [Signature("Ljava/util/ArrayList<Ljp/mivalia/qualator/gpsutils/ASVisitor;>;")]
        private java.util.ArrayList m_visitors;
    }
}
