/*
 * Collects render instances into one list per rendering phase and draws them phase by phase.
 * Submit files each instance under its phase ID and grows the outer list as needed. Render walks
 * the lists in ascending ID order and wraps each non-empty list in its phase's Begin and End. It
 * then clears that list, so instances must be submitted again for every frame.
 */
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;

namespace LanraZo
{
    public class gxDisplayList
    {
        private class PhasedRenderInstanceList : List<gxRenderInstanceList>
        {
            public PhasedRenderInstanceList()
            {
            }
        }

        PhasedRenderInstanceList m_PhasedRenderList = new PhasedRenderInstanceList();

        public gxDisplayList()
        {
        }

        // 渡された描画インスタンスを描画リストに入れる（フェーズIDに応じて）
        public void Submit(gxRenderInstance renderInstance)
        {
            // An instance with no renderable, or whose renderable has no phase, goes into phase 0.
            int phaseID = 0;
            if (renderInstance.Renderable != null)
            {
                if (renderInstance.Renderable.Phase != null)    // フェーズが取得できている場合
                {
                    phaseID = renderInstance.Renderable.Phase.PhaseID;//renderableからphaseIDを引き出す
                }
            }

            // 指定したphaseIDが存在しない場合は、作る
            while(m_PhasedRenderList.Count <= phaseID)
            {
                // Example: with two lists and a phaseID of 4, lists 2, 3 and 4 are added. The list
                // index therefore always equals the phase ID, and empty lists are skipped in
                // Render.
                m_PhasedRenderList.Add(new gxRenderInstanceList()); // 描画リストを追加する
            }

            m_PhasedRenderList[phaseID].Add(renderInstance);    // 描画リストに対して描画インスタンスを登録する
        }

        // 引数で渡されたビューを描画する
        public void Render(gxView viewport)
        {
            // レンダリングを開始する
            gxGlobalEffect.Begin();

            // リストに格納されているphaseを順番に処理する
            PhasedRenderInstanceList.Enumerator lit = m_PhasedRenderList.GetEnumerator();
            int phaseID = 0;
            // Submitting while this loop runs would change the lists being enumerated, and the
            // List enumerators then throw.
            while(lit.MoveNext())
            {
                gxRenderInstanceList rils = lit.Current;
                gxPhase phase = gxPhase.GetPhaseById(phaseID);
                if (rils.Count > 0)
                {
                    // phase開始処理を実行する
                    phase.Begin();

                    // phaseごとの描画リストを取得して順番に描画リストを描画していく
                    foreach (gxRenderInstance renderInst in rils)
                    {
                        // 引数で渡されたビューを使用して描画を行う
                        renderInst.Draw(viewport);
                    }

                    // phase終了処理を実行する
                    phase.End();

                    // 最後に描画リストをクリアする（次回の描画に備えて）
                    rils.Clear();
                }
                // The position in the outer list is the phase ID, so the counter must advance for
                // empty lists too.
                phaseID++;
            }

            // レンダリングを終了する
            gxGlobalEffect.End();
        }
    }
}
